/// <summary>A tutorial step: a ball swipe or a block drag. MoveBlock is another name for MoveBall.</summary>
public enum TutorialType { MoveBall, DragBlock, MoveBlock = MoveBall }
