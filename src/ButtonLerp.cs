/*
 * Eases a UI element back toward its authored local position every frame and plays a hover sound
 * when the pointer enters it; Reset moves it to the origin so that it slides in again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonLerp : MonoBehaviour, IPointerEnterHandler {

    private Vector3 start;
    private Vector3 dest;
    public AudioClip hoverSnd;

    void Awake () {
        dest = transform.localPosition;
        start = Vector3.zero;
        // The slide in Update uses scaled deltaTime, so a time scale of zero would freeze it.
        Time.timeScale = 1;
    }
    void Update() {
        transform.localPosition = Vector3.Slerp(transform.localPosition, dest, Time.deltaTime * 4f); 
    }

    public void Reset() {
        transform.localPosition = start;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        AudioManagerScript.PlaySound(hoverSnd, 1f, 1f);
    }
}
