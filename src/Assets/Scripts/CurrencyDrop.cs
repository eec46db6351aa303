/*
 * Short-lived coin effect spawned by a producing being. It plays its animation, glides to a random
 * point up to half a unit sideways and up to one unit down, waits a second, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurrencyDrop : MonoBehaviour
{
    Animator animator;

    void Start() {
        animator = GetComponent<Animator>();
        StartCoroutine(Die());
    }

    IEnumerator Die() {
        Vector2 targetPos = new Vector2(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y + Random.Range(0, -1f));
        animator.Play("CurrencyDrop", 0, 0.25f);
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
            // Speed is distance plus 2, so the coin eases toward its target but never moves slower
            // than 2 units per second.
            float speed = Vector2.Distance(transform.position, targetPos) + 2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
