/// <summary>A tutorial step: a ball swipe or a block drag.</summary>
public enum TutorialType { MoveBall, DragBlock }
