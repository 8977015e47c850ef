public enum MoveDirection { None, Up, Down, Left, Right }
