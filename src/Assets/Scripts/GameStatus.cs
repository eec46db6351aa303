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

    public int getGenSpriteIndex(int gen) {
        Debug.Log("Geting Sprite Index for Generation " + gen);
        int returnIndex = 0;
        if(genSpriteIndex[gen] >= 0) {
            return(genSpriteIndex[gen]);
        }

        float[] deci = new float[3];
        string[] strings = {"Strength", "Speed", "Luck"};
        for(int i = 0; i < 3; i++) {
            deci[i] = generationStats[gen].stat[i];
        }
        for(int i = 0; i < 2; i++) {
            for(int j = 0; j < 2 - i; j++) {
                if(deci[j] > deci[j+1]) {
                    float old = deci[j];
                    string ost = strings[j];
                    deci[j] = deci[j+1];
                    strings[j] = strings[j+1];
                    deci[j+1] = old;
                    strings[j+1] = ost;
                }
            }
        }

        if(deci[2] > deci[1] * 2) {
            if(strings[2] == "Strength") {
                returnIndex = 1;
                Debug.Log("Updating to index 1 in generation " + gen);
            }
            if(strings[2] == "Speed") {
                returnIndex = 3;
            }
            if(strings[2] == "Luck") {
                returnIndex = 5;
            }
        } else if(deci[2] <= deci[1] * 2 && deci[1] > deci[0]) {
            if(strings[2] == "Strength" && strings[1] == "Speed" || strings[1] == "Strength" && strings[2] == "Speed") {
                returnIndex = 2;
            }
            if(strings[2] == "Speed" && strings[1] == "Luck" || strings[1] == "Speed" && strings[2] == "Luck") {
                returnIndex = 4;
            }
            if(strings[2] == "Luck" && strings[1] == "Strength" || strings[1] == "Luck" && strings[2] == "Strength") {
                returnIndex = 6;
            }
        } else if(deci[2] <= deci[1] * 2 && deci[1] == deci[0]) {
            returnIndex = 0;
        }
        genSpriteIndex[gen] = returnIndex;
        return(returnIndex);
    }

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
