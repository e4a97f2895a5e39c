/*
 * Scrolls its text sideways by speed on every frame and jumps back to its starting position once
 * it is 40 units past GameCanvas's left edge. GameController also calls resetposition when a new
 * card is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class notificationtext : MonoBehaviour {
    private RectTransform canvas;
    private RectTransform textRect;
    private Vector3 startingPosition;
    public float speed;

    void Start() {
        
        textRect = gameObject.GetComponent<RectTransform>();
        canvas = GameObject.Find("GameCanvas").GetComponent<RectTransform>();


        startingPosition = transform.position;
    }

    public void resetposition() {
        transform.position = startingPosition;
    }

    // Update is called once per frame
    private void Update() {
        
        // Only a negative speed moves the text toward the left edge, where the reset is checked.
        this.transform.Translate(speed, 0, 0);
        if (textRect.position.x < canvas.rect.left - 40) {
            resetposition();
        }
      
    }
}
