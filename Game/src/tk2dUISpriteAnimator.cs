/*
 * Steps sprite animation with tk2dUITime, which keeps advancing when timeScale is zero.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
    public override void LateUpdate()
    {
        UpdateAnimation(tk2dUITime.deltaTime);
    }
}
