/*
 * On Awake, removes its whole game object if it is flagged for mobile, or flagged for low quality
 * while GUIMainMenu.Quality is above 1. Otherwise it removes only this component. Reset clears
 * both flags.
 */
using UnityEngine;

public class QualityController : MonoBehaviour
{
    public bool DESTROY_ON_MOBILE_LOW_QUALITY = false;
    public bool DESTROY_ON_MOBILE = false;

    void Awake()
    {
        if ((DESTROY_ON_MOBILE_LOW_QUALITY && GUIMainMenu.Quality > 1) || DESTROY_ON_MOBILE)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    public void Reset()
    {
        DESTROY_ON_MOBILE_LOW_QUALITY = false;
        DESTROY_ON_MOBILE = false;
    }
}
