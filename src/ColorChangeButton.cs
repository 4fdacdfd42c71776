/*
 * A pooled color swatch button. Prepare stores its color id and whether it is usable, resets
 * scale, rotation and z, and tints its shadow 0.3 darker in each RGB channel. Usable buttons
 * report their id to onTapAction and vibrate on tap; the others do nothing.
 */
using Dralavel;
using UnityEngine;

public class ColorChangeButton : ButtonParts
{
    [SerializeField] private ImageParts shadow;

    private int colorId;
    public int MyColorId { get { return colorId; } }

    private bool canUse;

    public System.Action<int> onTapAction;

    public void Prepare(int cId, Color myColor, bool _canUse = false)
    {
        canUse = _canUse;
        colorId = cId;

        ChangeScale(Vector3.one);
        var pos = MyPos;
        pos.z = 0f;
        transform.localPosition = pos;
        Rotate(Vector3.zero);
        ChangeColor(myColor);
        shadow.ChangeColor(myColor - (new Color(0.3f, 0.3f, 0.3f, 0f)));
    }

    protected override void OnClick()
    {
        if(canUse)
        {
            onTapAction(colorId);
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
        }
    }
}
