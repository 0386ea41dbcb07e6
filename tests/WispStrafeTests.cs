using UnityEngine;
using Xunit;
using static Dreamer;

public class WispStrafeTests
{
    // Enemy.etier.Samurai (AIWisp.MoveTowardsPlayer): once a wisp sees the player it closes in
    // and strafes, a Samurai-tier wisp to its right, any other to its left. Two red wisps of the
    // dream's table, mirrored south of the player, one made Samurai: they turn about him in
    // opposite senses.
    [Fact]
    public void ASamuraiWispStrafesTheOtherWayRoundThePlayer()
    {
        var host = Dream();
        GameObject prefab = Prefab<AIWisp>("Red Wisp");
        Vector3 spot = Piece(0f, -10f).transform.position + Vector3.up * 3f;
        Enemy samurai = Object.Instantiate(prefab, spot + Vector3.right * 2f, Quaternion.identity).GetComponent<Enemy>();
        Enemy normal = Object.Instantiate(prefab, spot + Vector3.left * 2f, Quaternion.identity).GetComponent<Enemy>();
        samurai.enemyTier = Enemy.etier.Samurai;

        Vector3 centre = PlayerObject.transform.position;
        Vector3 samuraiFrom = samurai.transform.position - centre, normalFrom = normal.transform.position - centre;
        host.Run("wait 120");
        Vector3 samuraiTo = samurai.transform.position - centre, normalTo = normal.transform.position - centre;
        samuraiFrom.y = samuraiTo.y = normalFrom.y = normalTo.y = 0f;

        // Turn about the player, seen from above: < 0 for a wisp south of him moving east (its
        // right, facing him), > 0 moving west (its left).
        float samuraiTurn = Vector3.Cross(samuraiFrom, samuraiTo).y;
        float normalTurn = Vector3.Cross(normalFrom, normalTo).y;
        Assert.True(samuraiTurn < -1f, "Samurai turn " + samuraiTurn);
        Assert.True(normalTurn > 1f, "normal turn " + normalTurn);
    }
}
