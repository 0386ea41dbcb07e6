/*
 * Activates a wall engraving: it counts the activation on the scene's MapData, runs a colour fade
 * on its material and disables its collider. With spawnEnemy set, it also spawns the map's
 * activation effect, shakes the player and shows a notification. The activation that brings the
 * count to five or more spawns the first miniboss instead and quietly activates every engraving
 * still inactive.
 */
using System.Collections;
using UnityEngine;

public class WallEngravement : MonoBehaviour
{
    public bool activated;
    public AudioClip activationSound;

    public void ActivateMark (bool playSnd = true, bool spawnEnemy = true) {

        MapData mapRef = FindObjectOfType<MapData>();
        activated = true;
        // The counter goes up before the check below, so with four engravings already active, this
        // call makes the count 5 and takes the miniboss branch.
        mapRef.activatedEngravements += 1;
        StartCoroutine(LerpToColor());
        GetComponent < Collider> ().enabled = false;

        if (spawnEnemy) { 
            Instantiate(mapRef.markingActivated.gameObject, transform.position, transform.rotation, transform);
            FindObjectOfType<Player>().GetShake(2f, 0.945f);

            if (mapRef.activatedEngravements < 5) {

                PlayerSpecialAbilities.showNotification(-1, true, "The labyrinth trembles.");
                
                if(playSnd) {
                    AudioManagerScript.PlaySound(activationSound, 0.6f, 1f);
                }
            }

            else {

                PlayerSpecialAbilities.showNotification(-1, true, "A creature has awoken.");
                // The miniboss appears 4 units below the grandparent's position, so the engraving
                // needs both a parent and a grandparent.
                GameObject testMiniboss = Instantiate(mapRef.MinibossList[0], transform.parent.parent.position - (Vector3.up * 4f), Quaternion.identity);
                // These calls pass spawnEnemy as false, so they only count and fade and never
                // reach this branch again; each one raises activatedEngravements above 5.
                foreach (GameObject engraving in mapRef.engravementList) { 
                    if(!engraving.GetComponent<WallEngravement>().activated)
                        engraving.GetComponent<WallEngravement>().ActivateMark(false, false);
                }
            }
        }
    }

    IEnumerator LerpToColor() {

        GameObject generateLight = new GameObject();
        generateLight.AddComponent<Light>();
        generateLight.GetComponent<Light>().type = LightType.Point;
        generateLight.transform.position = transform.position + (transform.forward * 0.3f);
        generateLight.GetComponent<Light>().color = Color.white;
        Color newCol = Color.white;

        // i goes up after each Lerp, so the colour steps from white toward red about 20 times at
        // 0.03 seconds of real time each, and it keeps running while the game is paused.
        for (float i = 0; i < 1;) {
            
            newCol = Color.Lerp(Color.white, Color.red, i);

            i += 0.05f;
            // Setting the colour on sharedMaterial changes every renderer that shares the
            // material, not only this one.
            GetComponent<Renderer>().sharedMaterial.color = newCol;
            yield return new WaitForSecondsRealtime(0.03f);
        }

        for (float i = 0; i < 1;) {
            
            newCol = Color.Lerp(Color.red, Color.white, i);
            i += 0.05f;
            GetComponent<Renderer>().sharedMaterial.color = newCol;
            yield return new WaitForSecondsRealtime(0.025f);
        }

        float alph = 1f;

        // Alpha drops by 0.1 every 0.1 seconds; rounding in the float steps may leave a tiny
        // remainder, so there may be ten or eleven passes.
        while(alph > 0f) {

            alph -= 0.1f;
            newCol = new Color(newCol.r, newCol.g, newCol.b, alph);
            GetComponent<Renderer>().sharedMaterial.color = newCol;
            yield return new WaitForSecondsRealtime(0.1f);
        }

        Destroy(generateLight.gameObject);

        GetComponent<Renderer>().sharedMaterial.color = new Color(0, 0, 0, 0);

        // After the light is removed, the colour fades in from transparent black to opaque black
        // in steps of 0.05.
        while (alph < 1) {

            alph += 0.05f;
            newCol = new Color(0, 0, 0, alph);
            GetComponent<Renderer>().sharedMaterial.color = newCol;
            yield return new WaitForSecondsRealtime(0.07f);
        }

        yield return null;
    }
}
