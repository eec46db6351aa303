/*
 * Clickable placeholder that becomes a being. Clicking it creates the Evolver prefab at its spot,
 * under the spawner, frees one of the spawner's deployer slots and removes itself.
 */
using UnityEngine;

public class BeingDeployment : MonoBehaviour
{
    BeingSpawner beingSpawner;

    [Header("Spawn Parameters")]
    [SerializeField] float xSpawnMin = -2f;
    [SerializeField] float xSpawnMax = +2f;
    [SerializeField] float ySpawnMin = -3f;
    [SerializeField] float ySpawnMax = +2f;

    [Header("Variables")]
    [SerializeField] float fallSpeed = 0.1f;

    [SerializeField] Evolver being;
    Vector2 spawnTarget;

    void Start() {
        beingSpawner = FindObjectOfType<BeingSpawner>();
    }

    /// <summary>
    /// Depth follows height each frame, using the same rule beings use while walking: y = 3 gives z
    /// = -0.2, and y = -3 gives z = -0.8.
    /// </summary>
    void Update() {
        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y - 5) / 10);
    }

    void OnMouseDown() {
        Instantiate(being, transform.position, Quaternion.identity, beingSpawner.transform);
        beingSpawner.RemoveDeployer();
        Destroy(gameObject);
    }
}
