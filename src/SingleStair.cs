/*
 * One stair step: a sprite, a background sprite, an optional prop on the last step of a flight, a
 * gate object and up to two colliders. Colours come from a hex string. Dimming multiplies the RGB
 * channels, not alpha, by a factor, either at once or tweened over one second, and the same colour
 * is pushed to the prop's sprites. The first ChangeAlpha call caches the base RGB, so later calls
 * scale from that base. Sorting order is set on the stair and background, with the prop one layer
 * below.
 */
using UnityEngine;

public class SingleStair : MonoBehaviour
{
    public Transform attackingPos;
    public Transform steppingPos;
    public Transform propPos;
    public SpriteRenderer mySpriteRenderer;
    public SpriteRenderer myBG;

    public bool isLastStair;
    public GameObject myGate;
    public GameObject myProp;

    public Sprite myRefSprite;
    /// <summary>
    /// Set on the first ChangeAlpha call, so the sprites and base colour are captured only once.
    /// </summary>
    private bool oneTime;
    private StaircaseSide mySide = StaircaseSide.Left;

    public Collider2D[] myColliders = new Collider2D[2];

    /// <summary>
    /// Last dimming factor given to ChangeAlpha; ChangeColor reapplies it after a colour change.
    /// </summary>
    private float myalphaVal = 1;

    #region Temp Variables
    /// <summary>
    /// Base RGB cached by ChangeAlpha; newColor is scratch space shared by the colour methods.
    /// </summary>
    private float rVal;
    private float gVal;
    private float bVal;

    private Color newColor;
    #endregion
    public void ActiveBG()
    {
        myBG.gameObject.SetActive(true);
    }

    public void ChangeColorWithoutTween(string hexColor)
    {
        mySpriteRenderer.sprite = myRefSprite;
        myBG.sprite = GameManager._instance.GetSelectedEra().stairBGSprite;

        // During generation this runs before LastStair marks the step, so the prop is normally
        // placed by LastStair.
        PlaceProp();

        Color col;
        ColorUtility.TryParseHtmlString(hexColor, out col);
        mySpriteRenderer.color = col;

        myBG.color = col;

        PropAlphaChange(newColor);
    }
    public void ChangeColor(string hexColor)
    {
        Color col;
        ColorUtility.TryParseHtmlString(hexColor, out col);
        mySpriteRenderer.color = col;

        myBG.color = col;
        // The new hue gets the current dimming; for example, white at factor 0.5 becomes (0.5,
        // 0.5, 0.5).
        ChangeAlphaWithoutTween(myalphaVal);
    }

    public void ChangeAlphaWithoutTween(float value)
    {
        mySpriteRenderer.sprite = myRefSprite;
        myBG.sprite = GameManager._instance.GetSelectedEra().stairBGSprite;
        
        // This scales from the renderer's current colour rather than the cached base, so each call
        // multiplies on top of the last.
        newColor = mySpriteRenderer.color;

        rVal = newColor.r;
        gVal = newColor.g;
        bVal = newColor.b;

        newColor.r = rVal * value;
        newColor.g = gVal * value;
        newColor.b = bVal * value;

        mySpriteRenderer.color = newColor;
        myBG.color = newColor;
        PropAlphaChange(newColor);
    }

    void PropLayerChange(int newLayer)
    {
        if(myProp == null)
        {
            return;
        }

        var myProps = myProp.GetComponentsInChildren<SpriteRenderer>();

        for(int i = 0; i < myProps.Length; i++)
        {
            myProps[i].sortingOrder = newLayer;
        }

        // The second child renderer is placed one order behind the others; for example, 49 gives
        // 48.
        if(myProps.Length >= 2)
        {
            myProps[1].sortingOrder = newLayer - 1;
        }
    }

    void PropAlphaChange(Color newAlpha)
    {
        if (myProp == null)
        {
            return;
        }

        SpriteRenderer[] myProps = myProp.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < myProps.Length; i++)
        {
            myProps[i].color = newAlpha;
        }
    }

    public void ChangeAlpha(float value)
    {
        myalphaVal = value;
        newColor = mySpriteRenderer.color;

        if (!oneTime)
        {
            mySpriteRenderer.sprite = myRefSprite;
            myBG.sprite = GameManager._instance.GetSelectedEra().stairBGSprite;
            oneTime = true;
            rVal = newColor.r;
            gVal = newColor.g;
            bVal = newColor.b;
        }

        // For example, a base of (1, 0.8, 0.6) at 0.5 gives (0.5, 0.4, 0.3); alpha is unchanged.
        newColor.r = rVal * value;
        newColor.g = gVal * value;
        newColor.b = bVal * value;


        // At 0.2 or below, which is the floor StairManager clamps to, the colour is set instantly;
        // above that it tweens for one second.
        if (value <= 0.2f)
        {
            mySpriteRenderer.color = newColor;
            myBG.color = newColor;
            PropAlphaChange(newColor);
        }
        else
        {
            LeanTween.color(mySpriteRenderer.gameObject, newColor, 1);

            // Only the background tween reports progress, and the prop follows it each frame.
            LeanTween.color(myBG.gameObject, newColor, 1).setOnUpdate((Color NC) => {
                PropAlphaChange(NC);
            });
        }

    }
    public void BossEntryGate()
    {
        myGate.SetActive(true);
        // Invoke looks up the method by name, so the string must match CloseTheGate; the gate
        // closes after 1 s here and after 3 s on exit.
        Invoke("CloseTheGate", 1);
    }

    void CloseTheGate()
    {
        myGate.SetActive(false);
    }

    public void PlayerExitGate()
    {
        myGate.SetActive(true);
        Invoke("CloseTheGate", 3);
    }

    public void LastStair(StaircaseSide myNewSide)
    {
        isLastStair = true;
        mySide = myNewSide;
        PlaceProp();
    }
    public void PlaceProp()
    {
        // Returns early when the era has no props or this is not the last step, so only the
        // landing gets a prop.
        if (GameManager._instance.GetSelectedEra().eraPropsGOs.Count == 0)
        {
            return;
        }

        if (!isLastStair)
        {
            return;
        }
        myProp = GameManager._instance.GetRandomPropSpriteOfCurrentEra(transform);
        myProp.transform.position = propPos.position;

        if (mySide == StaircaseSide.Right)
        {
            // A right-side flight is mirrored, so its prop turns 180° about Y to match.
            myProp.transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    public void EnableColliders()
    {
        // Collider 0 is enabled on every step; collider 1 only on the last one.
        myColliders[0].enabled = true;

        if (isLastStair)
        {
            myColliders[1].enabled = true;
        }
    }
    public void ChangeLayer(int newLayer)
    {
        mySpriteRenderer.sortingOrder = newLayer;
        myBG.sortingOrder = newLayer;
        // The prop goes one layer below the stair.
        PropLayerChange(newLayer - 1);
    }

    public int GetStairLayer()
    {
        return mySpriteRenderer.sortingOrder;
    }

    public void AdjustGatePosition(float xPos)
    {
        Vector3 boundsPos = steppingPos.position;
        boundsPos.x = xPos;
        myGate.transform.position = boundsPos;
    }

    public void EnableBGCollider()
    {
        myBG.GetComponent<Collider2D>().enabled = true;
    }
}
