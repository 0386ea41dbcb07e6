/*
 * Relays animation events to the shadow beast: two start or end its laser, and two charge or
 * release its shadow ball.
 */
using UnityEngine;

public class AIShadowBeastAnimationEvents : MonoBehaviour
{
    public AIShadowBeast shadowBeast;

    public void InitLaser()
    {
        shadowBeast.LaserMethod(true);
    }
    public void EndLaser()
    {
        shadowBeast.LaserMethod(false);
    }
    public void InitShadowBall()
    {
        shadowBeast.ShadowBallMethod(true);
    }
    public void ReleaseShadowBall()
    {
        shadowBeast.ShadowBallMethod(false);
    }
}
