/*
 * Detects a basket from the order of trigger contacts. The ball's child collider must touch the
 * basket's top box while the bottom flag is clear, then touch the bottom box while the top flag is
 * still set. A score sets Scored, plays the canvas animation and locks the parent Ball. Each flag
 * is cleared one second after the ball leaves its box, unless a later exit from that box happened
 * in the meantime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Score : MonoBehaviour
{
    [SerializeField]
    private GameObject Basket;

    [SerializeField]
    private Collider2D BasketTop;

    [SerializeField]
    private Collider2D BasketBottom;

    [SerializeField]
    private Canvas Canvas;

    public bool Scored;

    List<int> BasketBottomCoroutines = new List<int>();

    List<int> BasketTopCoroutines = new List<int>();

    private bool BasketTopTriggered;
    
    private bool BasketBottomTriggered;

    private int BasketBottomId = 0;
    private int BasketTopId = 0;

    private void Start() {
        // Top and bottom are the first and second BoxCollider2D on the basket, in component order.
        // These replace any inspector values.
        BasketTop = Basket.GetComponents<BoxCollider2D>()[0];
        BasketBottom = Basket.GetComponents<BoxCollider2D>()[1];
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        if (collider == BasketTop) {
            // Entering from below sets the bottom flag first, so touching the top afterwards does
            // not arm a score.
            if (BasketBottomTriggered == false) {
                BasketTopTriggered = true;
            }
        }
        if (collider == BasketBottom) {
            if (BasketTopTriggered == true) {
                Scored = true;
                Canvas.GetComponent<Animation>().Play();
                transform.parent.GetComponent<Ball>().Moveable = false;
            }
            BasketBottomTriggered = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collider) {
        if (collider == BasketTop) {
            StartCoroutine("OffTopTrigger");
        }
        if (collider == BasketBottom) {
            StartCoroutine("OffBottomTrigger");
        }
    }

    IEnumerator OffTopTrigger() {
        // Each exit gets a rising id, and after one second only the latest id clears the flag. For
        // example, exits at 0 s (id 1) and 0.5 s (id 2): at 1 s id 1 does nothing, and at 1.5 s id
        // 2 clears the flag.
        int idLocal = BasketTopId + 1;
        BasketTopId += 1;
        BasketTopCoroutines.Add(idLocal);

        yield return new WaitForSeconds(1f);

        if (BasketTopCoroutines[BasketTopCoroutines.Count - 1] == idLocal) {
            BasketTopTriggered = false;
        } 
    }

    IEnumerator OffBottomTrigger() {
        // Works the same way for the bottom flag.
        int idLocal = BasketBottomId + 1;
        BasketBottomId += 1;
        BasketBottomCoroutines.Add(idLocal);

        yield return new WaitForSeconds(1f);

        if (BasketBottomCoroutines[BasketBottomCoroutines.Count - 1] == idLocal) {
            BasketBottomTriggered = false;
        } 
    }
}
