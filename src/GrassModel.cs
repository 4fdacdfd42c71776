/*
 * Sets the first renderer's shared material to the environment's grass material before showing.
 */
using UnityEngine;
using Dralavel;

public class GrassModel : MapModel
{
    public override void Show()
    {
        MyRendererList[0].sharedMaterial = EnvironmentManager.Instance.GrassMat;
        base.Show();
    }
}
