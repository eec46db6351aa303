/*
 * Shared game state: the currency total and its label, the highest generation reached, the three
 * stats saved for each generation, and a per-generation cache of which sprite variant to show.
 * Evolver writes and reads the stats. getGenSpriteIndex derives a variant from them the first time
 * a generation asks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatus : MonoBehaviour
{
    [SerializeField] int[] genSpriteIndex = new int[5];

    public array[] generationStats = new array[5];

    GenInfoUI genInfoUI;

    [SerializeField] Text currencyText;
    [SerializeField] double currency;

    [SerializeField] float highestGeneration;

    void Start() {
        genInfoUI = FindObjectOfType<GenInfoUI>();
        // -1 marks every generation's sprite variant as not yet chosen, and generation 0 stats
        // start at zero.
        setGenSpriteIndex();
        for(int i = 0; i < 3; i++) {
            SetGenStat(0, i, 0);
        }
    }

    void setGenSpriteIndex() {
        for(int i = 0; i < genSpriteIndex.Length; i++) {
            genSpriteIndex[i] = -1;
        }
    }

    public void setHighestGen(float gen) {
        highestGeneration = gen;
    }

    public float getHighestGen() {
        return highestGeneration;
    }

    public void SetGenStat(int gen, int stat, float value) {
        Debug.Log("Setting stat #" + stat + " of generation " + gen + " to " + value);
        generationStats[gen].stat[stat] = value;
    }

    public float GetGenStat(int gen, int stat) {
        Debug.Log("Returning " + generationStats[gen].stat[stat]);
        return generationStats[gen].stat[stat];
    }

    /// <summary>
    /// Sorts the three stats in ascending order along with their names, then chooses a variant. If
    /// the top stat is more than twice the middle one, it gives its own variant: Strength 1, Speed
    /// 3, Luck 5. Otherwise, if the middle stat is above the lowest, the top two give Strength and
    /// Speed 2, Speed and Luck 4, or Luck and Strength 6. Otherwise the variant is 0. For example,
    /// strength 1, speed 1 and luck 0 sort to Luck, Strength, Speed, which gives 2. The result is
    /// cached and not recomputed.
    /// </summary>
    public int getGenSpriteIndex(int gen) {
        Debug.Log("Geting Sprite Index for Generation " + gen);
        int returnIndex = 0;
        if(genSpriteIndex[gen] >= 0) {
            return(genSpriteIndex[gen]);
        }

        float[] statValues = new float[3];
        string[] statNames = {"Strength", "Speed", "Luck"};
        for(int i = 0; i < 3; i++) {
            statValues[i] = generationStats[gen].stat[i];
        }
        for(int i = 0; i < 2; i++) {
            for(int j = 0; j < 2 - i; j++) {
                if(statValues[j] > statValues[j+1]) {
                    float oldValue = statValues[j];
                    string oldName = statNames[j];
                    statValues[j] = statValues[j+1];
                    statNames[j] = statNames[j+1];
                    statValues[j+1] = oldValue;
                    statNames[j+1] = oldName;
                }
            }
        }

        if(statValues[2] > statValues[1] * 2) {
            if(statNames[2] == "Strength") {
                returnIndex = 1;
                Debug.Log("Updating to index 1 in generation " + gen);
            }
            if(statNames[2] == "Speed") {
                returnIndex = 3;
            }
            if(statNames[2] == "Luck") {
                returnIndex = 5;
            }
        } else if(statValues[2] <= statValues[1] * 2 && statValues[1] > statValues[0]) {
            if(statNames[2] == "Strength" && statNames[1] == "Speed" || statNames[1] == "Strength" && statNames[2] == "Speed") {
                returnIndex = 2;
            }
            if(statNames[2] == "Speed" && statNames[1] == "Luck" || statNames[1] == "Speed" && statNames[2] == "Luck") {
                returnIndex = 4;
            }
            if(statNames[2] == "Luck" && statNames[1] == "Strength" || statNames[1] == "Luck" && statNames[2] == "Strength") {
                returnIndex = 6;
            }
        } else if(statValues[2] <= statValues[1] * 2 && statValues[1] == statValues[0]) {
            returnIndex = 0;
        }
        genSpriteIndex[gen] = returnIndex;
        return(returnIndex);
    }

    /// <summary>
    /// sign is +1 to earn and -1 to spend, so (-1, 100) takes 100 off the total.
    /// </summary>
    public void ChangeCurrency(double sign, double value) {
        currency += sign * value;
        currencyText.text = currency.ToString();
    }

    public double GetCurrency() {
        return(currency);
    }

    [System.Serializable] public class array 
    {
        public float[] stat = new float[3];
    }
}
