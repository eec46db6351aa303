/*
 * A draggable being that earns currency on a timer and merges with a being of the same generation
 * when dropped beside it. Its generation sets its physics layer (generation + 9), its strength,
 * speed and luck stats (saved per generation in GameStatus) and the page it lives on. Reaching a
 * new highest generation opens the Upgrade menu, which later calls IncreaseStat. ApplyStats turns
 * the stats into production values and then calls ChangePage, which may stop all coroutines and
 * move the being before restarting Move and Produce.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Evolver : MonoBehaviour
{
    Camera camera;
    SpriteRenderer spriteRenderer;
    Upgrade upgrade;
    GameStatus gameStatus;
    Animator animator;
    ChangeArea changeArea;
    GenInfoUI genInfoUI;

    [SerializeField] Evolver otherBeing;
    [SerializeField] GameObject currencyDrop;

    /// <summary>
    /// Indexes 0, 1 and 2 are strength, speed and luck, the same order GameStatus and GenInfoPanel
    /// use.
    /// </summary>
    [SerializeField] float[] stats = new float[3];

    public array[] generationSpritesArray = new array[5];
    Collider2D currentCollision;

    Vector2 targetPos;

    float produceOutput;
    float castDistance = 0.5f;

    float xDif;
    float yDif;

    int page = 0;

    [Header("Spawn Parameters")]
    [SerializeField] float xSpawnMin = -2.25f;
    [SerializeField] float xSpawnMax = +2.25f;
    [SerializeField] float ySpawnMin = -4.5f;
    [SerializeField] float ySpawnMax = +3f;

    [SerializeField] bool colliding;
    [SerializeField] bool dragging;
    bool newHighestGen;

    [Header("Serialized for Debugging")]
    [SerializeField] int generation;
    [SerializeField] int oldGen;
    [SerializeField] float highestGen;

    float produceIntervalTime = 2f;
    float producePower = 1f;
    float produceExtraChance = 10f;
    float produceExtraMultiplier = 2f;

    void Start() {
        camera = FindObjectOfType<Camera>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        upgrade = FindObjectOfType<Upgrade>();
        gameStatus = FindObjectOfType<GameStatus>();
        animator = GetComponent<Animator>();
        changeArea = FindObjectOfType<ChangeArea>();
        genInfoUI = FindObjectOfType<GenInfoUI>();

        highestGen = gameStatus.getHighestGen();

        // Layer 9 is the generation 0 layer, matching GetGenLayer.
        gameObject.layer = 9;
        
        ApplyStats();
        StartCoroutine(Produce());
    }

    IEnumerator Produce() {
        while(true) {
            ActuallyProduce();
            yield return new WaitForSeconds(produceIntervalTime);
        }
    }

    void ActuallyProduce() {
        // Integer Random.Range excludes 100, so any roll from 0 through produceExtraChance passes:
        // a chance of 10 succeeds on 11 of 100 rolls.
        if(Random.Range(0,100) <= produceExtraChance) {
            produceOutput = producePower * produceExtraMultiplier;
            spriteRenderer.color = Color.yellow;
        } else {
            produceOutput = producePower;
        }

        animator.Play("BeingMove", 0, 0.25f);
        Instantiate(currencyDrop, transform.position, Quaternion.identity, this.gameObject.transform);
        gameStatus.ChangeCurrency(1, produceOutput);
        spriteRenderer.color = Color.white;
    }

    public float GetProduceOutput() {
        return produceOutput;
    }

    IEnumerator Move() {
        while(true) {
            // Targets stay inside this being's page: the spawn bounds are shifted right by page *
            // 6, so page 1 gives x between 3.75 and 8.25.
            targetPos = new Vector2(Random.Range(xSpawnMin + page * 6, xSpawnMax + page * 6), Random.Range(ySpawnMin, ySpawnMax));
            float speed = 10f;
            // The being walks on 51 of 100 rolls, and in either case it then waits 5 seconds.
            if(Random.Range(0,100) <= 50) {
            animator.Play("BeingMove", 0, 0.25f);
                while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
                    // OnMouseDrag keeps targetPos equal to the dragged position, so after release
                    // this loop finds the being at its target and ends.
                    if(!dragging) {
                        speed = Vector2.Distance(transform.position, targetPos) + 2;
                        transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
                        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y - 5)/10);
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            yield return new WaitForSeconds(5f);
        }
    }

    IEnumerator MoveAway() {
        targetPos = new Vector2(Random.Range(xSpawnMin + page * 6, xSpawnMax + page * 6), Random.Range(ySpawnMin, ySpawnMax));
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
            float speed = Vector2.Distance(transform.position, targetPos) + 2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        // StopAllCoroutines in OnMouseDrag also stopped Produce, so both loops are restarted here
        // after the being arrives.
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    void OnMouseDown() {
        dragging = true;
        // A click also yields one production at once, on top of the timed ones.
        ActuallyProduce();

        // The offset between being and cursor is kept for the whole drag, so the being does not
        // snap to the cursor.
        xDif = transform.position.x - camera.ScreenToWorldPoint(Input.mousePosition).x;
        yDif = transform.position.y - camera.ScreenToWorldPoint(Input.mousePosition).y;
    }

    void OnMouseUp() {
        Vector2[] rayDirection = {
            new Vector2(1,0),
            new Vector2(1,1),
            new Vector2(0,1),
            new Vector2(-1,1),
            new Vector2(-1,0),
            new Vector2(-1,-1),
            new Vector2(0,-1),
            new Vector2(1,-1),
        };
        dragging = false;
        // Casts in eight directions up to castDistance (0.5) and merges with the first
        // same-generation being it hits.
        for(int i = 0; i < rayDirection.Length; i++) {
            RaycastHit2D hit = CheckRaycast(rayDirection[i]);
            gameObject.layer = GetGenLayer();

            if(hit.collider) {
                otherBeing = hit.collider.GetComponent<Evolver>();
                Evolve();
                break;
            }
        }
    }

    int GetGenLayer() {
        return generation + 9;
    }

    RaycastHit2D CheckRaycast(Vector2 direction) {
        // The mask holds only this being's generation layer. The being then moves itself to layer
        // 8, so only another being of the same generation can be hit. The caller restores the
        // layer afterwards.
        int layerMask = 1 << gameObject.layer;
        gameObject.layer = 8;
        return Physics2D.Raycast(transform.position, direction, castDistance, layerMask);
    }

    void OnMouseDrag() {
        if(dragging) {
            transform.position = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x + xDif, camera.ScreenToWorldPoint(Input.mousePosition).y + yDif, (transform.position.y - 5)/10);
            targetPos = transform.position;
            // Reaching or passing the page bounds ends the drag and sends the being back to a
            // random spot inside the page.
            if(targetPos.x <= (xSpawnMin + (page * 6)) || targetPos.x >= (xSpawnMax + (page * 6)) || targetPos.y <= ySpawnMin || targetPos.y >= ySpawnMax) {
                dragging = false;
                StopAllCoroutines();
                StartCoroutine(MoveAway());
            }
        }
    }

    /// <summary>
    /// Destroys the other being and advances one generation. If this is now above the recorded
    /// highest generation, it becomes the new highest and the Upgrade menu opens, with stats set
    /// later through IncreaseStat. Otherwise it copies the stats saved for that generation and
    /// refreshes its sprite and production.
    /// </summary>
    void Evolve() {
        Destroy(otherBeing.gameObject);
        generation++;
        
        gameObject.layer = GetGenLayer();

        if(generation > gameStatus.getHighestGen()) {
            upgrade.UpgradeGeneration(this.gameObject);
            highestGen = generation;
            newHighestGen = true;
            gameStatus.setHighestGen(highestGen);
        } else {
            for(int i = 0; i < 3; i++) {
                stats[i] = gameStatus.GetGenStat(generation, i);
            }

            spriteRenderer.sprite = generationSpritesArray[generation].sprites[gameStatus.getGenSpriteIndex(generation)];
            ApplyStats();
        }        
    }

    /// <summary>
    /// Generations 0 to 3 live on page 0, 4 to 6 on page 1, 7 to 9 on page 2, and 10 and above on
    /// page 3. For example, generation 7 moves to page 2 and sets ChangeArea's maxPage to 2. If the
    /// page is unchanged, nothing else happens.
    /// </summary>
    void ChangePage() {
        if(generation <= 3) {
            page = 0;
            return;
        } else if(generation > 9) {
            if(page == 3) {
                return;
            } else {
                page = 3;
                changeArea.IncreaseMaxPage(page);
            }
        } else if(generation > 6) {
            if(page == 2) {
                return;
            } else {
                page = 2;
                changeArea.IncreaseMaxPage(page);
            }
        } else if(generation > 3) {
            if(page == 1) {
                return;
            } else {
                page = 1;
                changeArea.IncreaseMaxPage(page);
            }
        }

        StopAllCoroutines();
        StartCoroutine(GoToPage(page));
        // A new highest generation also advances the view one page. The flag is then cleared, so
        // this happens only once.
        if(newHighestGen) {
            changeArea.NextPage();
            newHighestGen = false;
        }
    }

    IEnumerator GoToPage(int p) {
        targetPos = new Vector2(p * 6, 0);
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
            float speed = Vector2.Distance(transform.position, targetPos);

            // The +2 is added to the step itself, so each iteration covers at least 2 units toward
            // the page centre (p * 6, 0).
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime + 2);
            yield return new WaitForSeconds(0.01f);
        }
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    float getOtherGeneration() {
        return generation;
    }

    /// <summary>
    /// Only the first true flag counts. All three stats are then saved for this generation, so
    /// later beings reaching it copy them in Evolve. The info card for the highest generation is
    /// also switched on.
    /// </summary>
    public void IncreaseStat(bool st, bool sp, bool l) {
        if(st) {
            stats[0]++;
        } else if(sp) {
            stats[1]++;
        } else if(l) {
            stats[2]++;
        }

        for(int i = 0; i < 3; i++) {
            gameStatus.SetGenStat(generation, i, stats[i]);
        }

        genInfoUI.SpawnPanel();

        spriteRenderer.sprite = generationSpritesArray[generation].sprites[gameStatus.getGenSpriteIndex(generation)];

        ApplyStats();
    }

    void ApplyStats() {
        // Example: strength 1, speed 2 and luck 1 give power 2, an interval of 4 / 4 = 1 second,
        // an extra chance of 20 and an extra multiplier of 4.
        producePower = Mathf.Pow(2, stats[0]);
        produceIntervalTime = 4/Mathf.Pow(2, stats[1]);

        produceExtraChance = 10 + stats[2] * 10;
        produceExtraMultiplier = Mathf.Pow(4, stats[2]);
        ChangePage();
    }

    public float GetProducePower() {
        return (producePower);
    }

    public float GetProduceIntervalTime() {
        return (produceIntervalTime);
    }

    public float GetProduceExtraChance() {
        return(produceExtraChance);
    }

    public float GetProduceExtraMultiplier() {
        return(produceExtraMultiplier);
    }

    [System.Serializable] public class array 
    {
        public Sprite[] sprites = new Sprite[7];

    }
}
