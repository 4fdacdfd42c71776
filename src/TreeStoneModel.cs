/*
 * Before showing, writes the environment's tree material into slot 2 and grass into slot 3 of the
 * first renderer, which needs at least four slots.
 */
using UnityEngine;
using Dralavel;

public class TreeStoneModel : MapModel
{
    public override void Show()
    {
        var mats = MyRendererList[0].sharedMaterials;
        mats[2] = EnvironmentManager.Instance.TreeMat;
        mats[3] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}
