/*
 * Before showing, puts the environment's grass material into slot 1 of the first renderer's shared
 * materials.
 */
using UnityEngine;
using Dralavel;

public class GrassAndStoneModel : MapModel
{
    public override void Show()
    {
        var mats = MyRendererList[0].sharedMaterials;
        mats[1] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}
