/*
 * Drives the health HUD: a top bar slid along the mask by health ratio, a trailing damage bar, a
 * text readout with an outline colour, and an icon that pulses and shakes. Start caches the bar's
 * position, the mask width and the original colours and sprite, which later steps restore.
 * PlayerStats starts the HandleHealth coroutine when it heals or damages the player. HandleHealth
 * snaps the top bar to its new place at once and resets a half-second wait, after which Update
 * lets the damage bar ease toward the top bar. Overlapping runs each undo only their own scale and
 * rotation changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
    public Image healthBarMask;
    public Image healthBarDamage;
    public Image healthBarTop;
    public Image healthImage;
    public Sprite healthImageBroken;
    public Sprite healthImageBrokenOutlined;
    public Text healthText;
    public GameObject healthImagePrefab;
    public Vector3 healthHudEuler;
    Outline healthTextOutline;
    Color healthTextOutlineCol;

    [Header("Don't edit these")]
    public float ypos;
    public float xMin;
    public float xMax;
    public float damageCounterWait;
    public Vector3 damageTarget;

    Color healthBarTopNormalColor; //NORMAL COLOR
    Sprite normalHealthSprite; //Normal Health Image

    // Start is called before the first frame update
    void Start()
    {
        // xMin is the top bar's local x at full health and xMax the mask rect's width, both in the
        // mask's local space, where FindXRelative places the bar.
        xMin = healthBarTop.rectTransform.localPosition.x;
        xMax = healthBarMask.rectTransform.rect.width;
        // The bar only moves along x, and every new position reuses this y.
        ypos = healthBarTop.rectTransform.localPosition.y;
        healthHudEuler = healthImage.transform.eulerAngles;

        // Cached before any tint so HandleHealth can put it back. The icon is also reset to this
        // bar colour, not to a colour of its own.
        healthBarTopNormalColor = healthBarTop.color;
        healthTextOutline = healthText.GetComponent<Outline>();
        healthTextOutlineCol = healthText.GetComponent<Outline>().effectColor;

        normalHealthSprite = healthImage.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down without limit. HandleHealth sets it back to 0.5, so the damage bar holds
        // still for half a second after each change.
        damageCounterWait -= Time.deltaTime;
        if (damageCounterWait < 0)
        {
            // Each frame closes deltaTime × 1.5 of the remaining gap, which is about 2.5% per
            // frame at 60 fps. Lerp clamps its factor, so a long frame cannot overshoot.
            healthBarDamage.rectTransform.localPosition = Vector3.Lerp(healthBarDamage.rectTransform.localPosition, healthBarTop.rectTransform.localPosition, Time.deltaTime * 1.5f);
        }
    }
    
    /// <summary>
    /// damage is the damage dealt, or 0 for healing. At 35 or more the icon breaks and shakes.
    /// colOne tints the bar, and colTwo is the outline colour the text fades through.
    /// </summary>
    public IEnumerator HandleHealth(int damage, float currentHealth, float MaxHealth, Color colOne, Color colTwo)
    {
        //Calculate Damage - if need be
        bool massiveHit = false;
        // Sum of every random tilt applied, subtracted at the end so the icon returns to its
        // starting angle.
        float tempHoldValue = 0;

        healthText.text = "Health: " + currentHealth + " / " + MaxHealth;

        damageCounterWait = 0.5f;
        float newX = FindXRelative(currentHealth, MaxHealth);
        Vector3 healthbarLocation = new Vector3(newX, ypos); 
        healthBarTop.rectTransform.localPosition = healthbarLocation;
        healthBarTop.color = colOne;

        float sizeIncrease = 0.2f;
        // TakeDamage passes its post-defence damage here, and heals pass 0, so a heal never breaks
        // the icon.
        if (damage >= 35)
        {
            massiveHit = true;
            healthImage.sprite = healthImageBroken;
            sizeIncrease *= 1.5f;
        }
        
        // Grow phase: five steps of sizeIncrease/5 add exactly sizeIncrease (0.2, or 0.3 on a
        // massive hit), and the ten-step shrink below removes the same total.
        float t = 0;
        while (t < 5)
        {
            healthImage.rectTransform.localScale += new Vector3(sizeIncrease / 5, sizeIncrease / 5, sizeIncrease / 5);
            // t is read before the increment, so the lerp runs 0, 0.2 … 0.8 and the outline never
            // fully reaches colTwo in this phase.
            healthTextOutline.effectColor = Color.Lerp(healthTextOutlineCol, colTwo, t / 5);
            t++;
            // After the increment t runs from 1 to 5, so steps 2 and 4 flash red.
            if (t % 2 == 0)
            {
                healthImage.color = Color.red;
                if (massiveHit)
                {
                    // The int overload of Random.Range excludes its maximum, so tilts are whole
                    // degrees from −20 to 19.
                    float randomAngle = Random.Range(-20, 20);
                    tempHoldValue += randomAngle;
                    healthImage.transform.eulerAngles += new Vector3(0, 0, randomAngle);
                }
            }
            else
            {
                healthImage.color = healthBarTopNormalColor;
            }
            // Each step waits at least one frame, so the animation's length depends on the frame
            // rate.
            yield return new WaitForSeconds(0.01f);
        }
        float tt = 0;
        while (tt < 10)
        {
            healthImage.rectTransform.localScale -= new Vector3(sizeIncrease / 10, sizeIncrease / 10, sizeIncrease / 10);
            healthTextOutline.effectColor = Color.Lerp(colTwo, healthTextOutlineCol, tt / 10);
            tt++;
            // Red on tt 3, 6 and 9 of 1..10.
            if (tt % 3 == 0) 
            {
                healthImage.color = Color.red;
                if (massiveHit)
                {
                    float randomAngle = Random.Range(-10, 10);
                    tempHoldValue += randomAngle;
                    healthImage.transform.eulerAngles += new Vector3(0, 0, randomAngle);
                }
            }
            else
            {
                healthImage.color = healthBarTopNormalColor;
            }
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.15f);

        healthText.text = "Health: " + currentHealth + " / " + MaxHealth;
        // Undoes the net tilt in one step. The sum is 0 when the hit was not massive.
        healthImage.transform.eulerAngles -= new Vector3(0, 0, tempHoldValue);

        healthImage.sprite = normalHealthSprite;
        healthImage.color = healthBarTopNormalColor;
        healthBarTop.color = healthBarTopNormalColor;
        healthTextOutline.effectColor = healthTextOutlineCol;
        yield return null;
    }

    /// <summary>
    /// Returns −(xMin+xMax)·(1−ratio): 0 at full health and −(xMin+xMax) at empty. Example: xMin
    /// −10, xMax 200 and health 50 of 100 give −190 + 190·0.5 = −95. Health above max gives a
    /// positive x, and a maxHealth of 0 makes the ratio infinite or NaN.
    /// </summary>
    float FindXRelative(float currentHealth, float maxHealth)
    {
        float percentXAvailable = (currentHealth / maxHealth);
        float flippedXMin = (xMin + xMax) * -1.0f;
        return flippedXMin + ((-flippedXMin) * percentXAvailable);
    }
}
