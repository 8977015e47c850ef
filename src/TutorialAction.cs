using System;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
#if UNITY_EDITOR
using Sirenix.Utilities.Editor;
#endif
using UnityEngine;


[Serializable]
public struct TutorialAction {
    public                TutorialType type;
    [ShowIf(nameof(isMoveBall), true)] public MoveDirection moveDirection;
    [ShowIf(nameof(isDragBlock), true)] public Vector3 startPosition;
    [ShowIf(nameof(isDragBlock), true)] public Vector3 targetPosition;

    public TutorialAction(MoveDirection moveDirection)  {
        type                = TutorialType.MoveBall;
        this.moveDirection = moveDirection;
        targetPosition     = startPosition = Vector3.zero;
    }

    public TutorialAction(Vector3 startPosition, Vector3 targetPosition) {
        type                = TutorialType.DragBlock;
        moveDirection       = MoveDirection.None;
        this.targetPosition = targetPosition;
        this.startPosition  = startPosition;
    }
    
    
    //-------------------------- private
    #region Private

    private bool isMoveBall => type == TutorialType.MoveBall;
    private bool isDragBlock => type == TutorialType.DragBlock;

    #endregion //Private

    //-------------------------- public
    #region Public

    public static bool operator ==(TutorialAction lhs, TutorialAction rhs) => lhs.type == rhs.type && lhs.moveDirection == rhs.moveDirection && lhs.targetPosition == rhs.targetPosition;
    public static bool operator !=(TutorialAction lhs, TutorialAction rhs) => lhs.type != rhs.type || lhs.moveDirection != rhs.moveDirection || lhs.targetPosition != rhs.targetPosition;
    public override bool Equals(object obj) => base.Equals(obj);
    #endregion //Public

}
