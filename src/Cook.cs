/*
 * Lets the player finish cooking step 3 by dropping a matching dish into this trigger. While the
 * game manager reports step 3, the effect object is kept visible. The first dish whose name
 * contains dish_01, dish_02 or dish_03 turns on the matching objDish entry, reports success and
 * destroys the effect. Any other collider reports failure.
 */
using UnityEngine;

public class Cook : MonoBehaviour
{
    public bool isDish;
    [SerializeField]
    private GameObject[] objDish;
    private Vector3 oldPosition;
    private Quaternion oldRotation;
    private GameMgr gameMgr;
    public Transform dish_transform;
    public GameObject effect;
    private bool isUp;

    // Start is called before the first frame update
    void Start()
    {
        oldPosition = dish_transform.position;
        oldRotation = dish_transform.rotation;
        gameMgr = GameObject.Find("GameManager").GetComponent<GameMgr>();
    }

    public void Show()
    {
        effect.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Once OnTriggerEnter destroys the effect, this check is false, so the effect is not
        // turned back on after a dish is placed.
        if (gameMgr.nCurStepNo == 3 && effect != null)
        {
            effect.SetActive(true);
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        // Nothing is accepted while the game manager reports an attached object.
        if(GameMgr.GetInstance().GetAttachObj())
        {
            return;
        }

        if (effect != null && gameMgr.nCurStepNo == 3 && !isDish)
        {
            if (collision.name.Contains("dish_01"))
            {
                objDish[0].SetActive(true);
            }
            else if (collision.name.Contains("dish_02"))
            {
                objDish[1].SetActive(true);
            }
            else if (collision.name.Contains("dish_03"))
            {
                objDish[2].SetActive(true);
            }
            else
            {
                // A wrong object counts as a failure but leaves isDish false, so a correct dish
                // can still be placed afterwards.
                GameMgr.GetInstance().FailPlay();
                return;
            }

            isDish = true;

            GameMgr.GetInstance().SuccessPlay();
            Destroy(effect);
            // This destroys only the entering Collider component, not its GameObject.
            Destroy(collision);
        }
    }
}
