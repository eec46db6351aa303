/*
 * Info card for one generation. When first activated, it takes the highest generation at that
 * moment, reads that generation's saved stats and shows the production figures they give, using
 * the same formulas as Evolver.ApplyStats.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenInfoPanel : MonoBehaviour
{
    GenInfoUI genInfoUI;
    GameStatus gameStatus;

    [SerializeField] Text GenNumber;
    [SerializeField] Text strengthValue;
    [SerializeField] Text speedValue;
    [SerializeField] Text luckValue;

    float index;
    float[] stats = new float[3];

    void Awake() {
        genInfoUI = FindObjectOfType<GenInfoUI>();
        gameStatus = FindObjectOfType<GameStatus>();

        index = gameStatus.getHighestGen();

        GenNumber.text = "Gen #" + index;
        stats[0] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 0);
        stats[1] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 1);
        stats[2] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 2);
        ApplyStats();
    }

    void ApplyStats() {
        float producePower = Mathf.Pow(2, stats[0]);
        // Shown as a rate, the inverse of Evolver's interval: speed 2 gives 2^2 / 4 = 1 per
        // second, matching a 1 second interval.
        float producePerSecond = Mathf.Pow(2, stats[1])/4;

        float produceExtraChance = 10 + stats[2] * 10;
        float produceExtraMultiplier = Mathf.Pow(4, stats[2]);

        strengthValue.text = producePower.ToString();
        speedValue.text = (producePerSecond).ToString() + "/s";
        luckValue.text = produceExtraChance.ToString() + "% " + produceExtraMultiplier.ToString() + "x";
    }
}
