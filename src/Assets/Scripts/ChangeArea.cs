/*
 * Pages the view sideways in steps of six world units. Whenever the page changes, this object
 * slides to x = page * 6. maxPage starts at 0 and Evolver raises it when a being reaches a later
 * page. After every change, the next and previous buttons are enabled or disabled from page,
 * minPage and maxPage. GetPage lets other panels line up with the current page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeArea : MonoBehaviour
{
    int page = 0;
    int maxPage = 0;
    int minPage = 0;

    [SerializeField] Button nextButton;
    [SerializeField] Button prevButton;

    void Start() {
        if(page >= maxPage) {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if(page <= minPage) {
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            prevButton.GetComponent<Button>().interactable = true;
        }
        StartCoroutine(ChangePage());
    }

    IEnumerator ChangePage() {
        Vector2 targetPos = new Vector2(page * 6, 0);
        // Speed is fixed for each move and grows with the square of the distance. One page (6
        // units) gives 36.1 units per second, about 0.17 s. Two pages give 144.1, about 0.08 s.
        // The 0.1 keeps the speed above zero when the object is already on target.
        float speed = Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + 0.1f;

        // The loop ends only on exact equality with the target. MoveTowards lands exactly on the
        // target once it is within one step.
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void NextPage() {
        page++;
        // Next is disabled once page reaches maxPage, and previous is disabled at minPage (0).
        if(page >= maxPage) {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if(page <= minPage) {
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            prevButton.GetComponent<Button>().interactable = true;
        }

        StartCoroutine(ChangePage());
    }

    public void PreviousPage() {
        page--;
        if(page >= maxPage) {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if(page <= minPage) {
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            prevButton.GetComponent<Button>().interactable = true;
        }

        StartCoroutine(ChangePage());
    }

    /// <summary>
    /// Assigns rather than adds: the argument becomes the new maxPage. The buttons are then
    /// refreshed without moving the view.
    /// </summary>
    public void IncreaseMaxPage(int p) {
        maxPage = p;
        if(page >= maxPage) {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        } else {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }
        

        if(page <= minPage) {
            prevButton.GetComponent<Button>().interactable = false;
        } else {
            prevButton.GetComponent<Button>().interactable = true;
        }
    }

    public int GetPage() {
        return page;
    }
}
