/*
 * On start, hits once every object tagged Enemy, other than enemySpawn, that is within 30 units
 * and has an Enemy component with health above zero. For each hit it spawns a copy of the aura
 * particle system, stretches it along its local z axis to the target's distance, aims it at the
 * target and moves it to the midpoint, so the effect spans the gap.
 */
using UnityEngine;

public class AuraBlast : MonoBehaviour
{
    public ParticleSystem auraParticleObject;
    [HideInInspector] public GameObject enemySpawn;
    public int damage;

    void Start () {

        GameObject[] targetFind = GameObject.FindGameObjectsWithTag("Enemy");
        System.Collections.Generic.List<GameObject> targets = new System.Collections.Generic.List<GameObject>();
        // gapList runs in step with targets, so index i in both lists is the same enemy; the two
        // Adds must stay paired.
        System.Collections.Generic.List<float> gapList = new System.Collections.Generic.List<float>();
        System.Collections.Generic.List<GameObject> killedTargetList = new System.Collections.Generic.List<GameObject>();

        foreach (GameObject target in targetFind) {
            
            if (target.gameObject != enemySpawn) {

                float singleGap = Vector3.Distance(transform.position, target.transform.position);

                // The 30-unit cutoff is strict, so an enemy at exactly 30 is skipped, and enemies
                // at zero or negative health are left out.
                if(singleGap < 30f && target.transform.GetComponent<Enemy>() != null && target.transform.GetComponent<Enemy>().health > 0) {

                    if(target.transform.parent != null) { 
                        
                        // Enemies whose parent's name contains "Optic Nerve" are left out; enemies
                        // with no parent skip this check.
                        if(!target.transform.parent.name.Contains("Optic Nerve")) { 
                            targets.Add(target);
                            gapList.Add(singleGap);
                        }
                    }

                    else {
                        targets.Add(target);
                        gapList.Add(singleGap);
                    }
                }
            }
        }

        for(int i = 0; i < targets.Count; i++) {

            GameObject lightningInstance = Instantiate(auraParticleObject.gameObject, transform.position, Quaternion.identity);
            Vector3 midpt = (targets[i].transform.position + transform.position) / 2;
            ParticleSystem sc = lightningInstance.GetComponent<ParticleSystem>();
            var paramHandler = sc.shape;
            Vector3 scaleVal = paramHandler.scale;
            // The value read from scale is replaced at once, so only the distance matters: a
            // target 12 units away gives a shape scale of (1, 1, 12).
            scaleVal = new Vector3(1.0f, 1.0f, gapList[i]);
            paramHandler.scale = scaleVal;

            lightningInstance.transform.LookAt(targets[i].transform.position, Vector3.up);
            // The position is set after LookAt, which does not change the rotation: with this
            // object at (0,0,0) and the target at (10,0,0), the effect sits at (5,0,0) facing
            // along x.
            lightningInstance.transform.position = midpt;
            Enemy script = Enemy.GetEnemyScript( targets[i].GetComponent < Collider> ());
            // The foe's defense is added back for each foe alone, so every one takes the same.
            script.TakeDamage(damage + script.defense, 15, false, targets[i].transform.position, false, "player");
        }
    }
}
