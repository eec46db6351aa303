/*
 * Slides the generation info menu between y = 10 and y = 0 on each toggle, and switches on the
 * info card of the highest generation when asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenInfoUI : MonoBehaviour
{
    GameStatus gameStatus;
    [SerializeField] GenInfoPanel[] genInfoPanel = new GenInfoPanel[11];
    [SerializeField] Canvas genInfoCanvas;

    float[] yPosition = new float[2];
    int posIndex;
    int genInfoPanelIndex;

    void Start() {
        gameStatus = FindObjectOfType<GameStatus>();
        yPosition[0] = 10;
        yPosition[1] = 0;
        transform.position = new Vector2(transform.position.x, yPosition[0]);
    }

    void Update() {
    }

    public void ToggleGenInfo() {
        StartCoroutine(ToggleMenu());
    }

    IEnumerator ToggleMenu() {
        if(posIndex == 0) {
            posIndex = 1;
        } else {
            posIndex = 0;
        }

        Vector3 targetPos = new Vector2(transform.position.x, yPosition[posIndex]);
        // Speed is set once per toggle from the square of the distance: 10 units gives 100.1 per
        // second, about a tenth of a second for the trip.
        float speed = Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + 0.1f;

        while(transform.position != targetPos) {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void SpawnPanel() {
        // The highest generation is used as the array index, so slots 0 to 10 cover generations 0
        // to 10.
        genInfoPanel[Mathf.RoundToInt(gameStatus.getHighestGen())].gameObject.SetActive(true);
    }
}
