using System.Linq;
using UnityEngine;
using Xunit;
using static Dreamer;

// The serpents lying in one room of the dream's labyrinth, as the player meets them
// there. They find each other by their tag and names, not by the player, so they run from the
// dream's first frame on.
public class SerpentTests
{
    static AISerpentPack[] Packs() { return Object.FindObjectsOfType<AISerpentPack>(); }

    // Serpents within 5 of each other pair off (every 65 frames) into a "Serpent PackManager"
    // holding both and their summed health, and move in under it; two packs within 10 combine
    // (the next 65 frames) into one holding all four serpents and all their health.
    [Fact]
    public void SerpentsPairIntoPacksThatCombineIntoOne()
    {
        var host = new GameHost(3);
        host.Start(2);
        AISerpent[] serpents = Object.FindObjectsOfType<AISerpent>();
        Assert.Equal(4, serpents.Length);
        Assert.All(serpents, s => Assert.StartsWith("Serpent id:", s.name));

        Assert.True(RunUntil(host, () => Packs().Length == 2, 70, 1));
        host.Run("wait 1");
        foreach (AISerpentPack pack in Packs())
        {
            Assert.StartsWith("Serpent PackManager id:", pack.name);
            Assert.Equal(2, pack.serpentsInPack.Count);
            Assert.Equal(pack.serpentsInPack.Sum(s => s.GetComponent<AISerpent>().health), pack.health);
            Assert.All(pack.serpentsInPack, s => Assert.Same(pack.gameObject, s.GetComponent<AISerpent>().packObject));
        }
        AISerpent one = serpents[0];
        Vector3 under = one.packObject.transform.position - Vector3.up;
        float gap = Vector3.Distance(one.transform.position, under);
        host.Run("wait 30");
        Assert.True(Vector3.Distance(one.transform.position, under) < gap / 2f);

        Assert.True(RunUntil(host, () => Packs().Length == 1, 70, 1));
        AISerpentPack all = Packs().Single();
        Assert.Equal(serpents.Sum(s => s.health), all.health);
        Assert.Equal(serpents.Select(s => s.gameObject).OrderBy(g => g.name), all.serpentsInPack.OrderBy(g => g.name));
        Assert.All(serpents, s => Assert.Same(all.gameObject, s.packObject));

        // Two more pairs beside it make two packs, the three within 10 of each other: they
        // combine two at a time into one pack of all eight. Three serpents within 5 of each other
        // elsewhere make one pack of two. No pack lists a serpent that follows another.
        Vector3 room = all.transform.position - Vector3.up * 2f;
        var more = new[] { new Vector3(-4f, 0f, 5f), new Vector3(-4f, 0f, 8f), new Vector3(4f, 0f, 5f), new Vector3(4f, 0f, 8f),
            new Vector3(-30f, 0f, 0f), new Vector3(-30f, 0f, 3f), new Vector3(-32.5f, 0f, 1.5f) }
            .Select(at => Object.Instantiate(one.gameObject, room + at, Quaternion.identity).GetComponent<AISerpent>()).ToList();
        more.ForEach(s => s.packObject = null);
        host.Run("wait 400");
        AISerpentPack eight = Packs().Single(p => p.serpentsInPack.Count == 8);
        Assert.Equal(serpents.Concat(more.Take(4)).Sum(s => s.health), eight.health);
        Assert.Equal(2, Packs().Single(p => p != eight).serpentsInPack.Count);
        Assert.All(Packs(), p => Assert.All(p.serpentsInPack, s => Assert.Same(p.gameObject, s.GetComponent<AISerpent>().packObject)));
    }
}
