/*
 * Before showing, writes the environment's tree material into slot 1 and grass into slot 2 of the
 * first renderer, which needs at least three slots.
 */
using UnityEngine;
using Dralavel;

public class TreeModel : MapModel
{
    public override void Show()
    {
        var mats = MyRendererList[0].sharedMaterials;
        mats[1] = EnvironmentManager.Instance.TreeMat;
        mats[2] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}
