/*
 * Shows a value from 0 to 4 as four images, each set to one of two sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderCrystalScript : MonoBehaviour
{
    public Image I1;
    public Image I2;
    public Image I3;
    public Image I4;

    public Sprite s1;
    public Sprite s2;

    public int value;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Sets the first v images to s2 and the rest to s1, then stores v in value; for example, v = 2
    /// gives s2, s2, s1, s1. Any v outside 0..4 changes neither the images nor value.
    /// </summary>
    public void UpdateValue(int v)
    {
        if(v == 0)
        {
            I1.sprite = s1;
            I2.sprite = s1;
            I3.sprite = s1;
            I4.sprite = s1;
            value = 0;
        }
        else if(v == 1)
        {
            I1.sprite = s2;
            I2.sprite = s1;
            I3.sprite = s1;
            I4.sprite = s1;
            value = 1;
        }
        else if(v == 2)
        {
            I1.sprite = s2;
            I2.sprite = s2;
            I3.sprite = s1;
            I4.sprite = s1;
            value = 2;
        }
        else if(v == 3)
        {
            I1.sprite = s2;
            I2.sprite = s2;
            I3.sprite = s2;
            I4.sprite = s1;
            value = 3;
        }
        else if(v == 4)
        {
            I1.sprite = s2;
            I2.sprite = s2;
            I3.sprite = s2;
            I4.sprite = s2;
            value = 4;
        }
    }
}
