/*
 * An empty serializable subclass of FSMAnimationState with no members.
 */
using System;
using UnityEngine;

[Serializable]
public class LemmyAnimationState : FSMAnimationState
{
}
