/*
 * Places deployers at random points inside a rectangle at a fixed interval, with at most six alive
 * at once. BeingDeployment hands a slot back through RemoveDeployer when it is clicked. A spawn
 * speed upgrade spends currency to shorten the interval by half a second and then doubles its own
 * price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeingSpawner : MonoBehaviour
{
    GameStatus gameStatus;

    [SerializeField] float spawnTime = 8f;
    [SerializeField] float spawnTimeUpgradeCost = 100f;

    [Header("Spawn Parameters")]
    [SerializeField] float xSpawnMin = -2f;
    [SerializeField] float xSpawnMax = +2f;
    [SerializeField] float ySpawnMin = -3f;
    [SerializeField] float ySpawnMax = +3f;

    [SerializeField] BeingDeployment spawnDeployer;
    [SerializeField] Text spawnDetailText;
    [SerializeField] Text spawnUpgradeText;

    int maxDeployers = 6;
    int existingDeployers = 0;

    void Start() {
        gameStatus = FindObjectOfType<GameStatus>();

        // Shows the current interval and the one the next upgrade would give, for example "8s >
        // 7.5s".
        spawnDetailText.text = spawnTime.ToString() + "s > " +(spawnTime - 0.5f).ToString() + "s";
        spawnUpgradeText.text = spawnTimeUpgradeCost.ToString();
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn() {
        while(true) {
            // spawnTime is read again on each loop, so an upgrade takes effect from the next wait.
            yield return new WaitForSeconds(spawnTime);
            SpawnBeing();
        }
    }

    public void SpawnBeing() {
        // When six deployers already exist, the tick is skipped and no deployer is queued.
        if(existingDeployers < maxDeployers) {
            Instantiate(spawnDeployer, new Vector2(Random.Range(xSpawnMin, xSpawnMax), Random.Range(ySpawnMin, ySpawnMax)), Quaternion.identity, this.gameObject.transform);
            existingDeployers++;
        }
    }

    public void RemoveDeployer() {
        existingDeployers--;
    }

    public void UpgradeSpawnSpeed() {
        // Currency must be strictly above the cost: with a cost of 100, a balance of exactly 100
        // is refused.
        if(gameStatus.GetCurrency() > spawnTimeUpgradeCost && spawnTime > 0f) {
            gameStatus.ChangeCurrency(-1, spawnTimeUpgradeCost);
            spawnTime -= 0.5f;
            spawnTimeUpgradeCost *= 2;
            spawnDetailText.text = spawnTime.ToString() + "s > " +(spawnTime - 0.5f).ToString() + "s";
            spawnUpgradeText.text = spawnTimeUpgradeCost.ToString();
        }
    }
}
