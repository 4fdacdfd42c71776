/*
 * Turns this object to match the main camera's forward direction every frame after StartBillboard,
 * until isBillboard becomes false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [HideInInspector]
    public bool isBillboard = false;

    Coroutine cor;

    /// <summary>
    /// ビルボード表示を開始する
    /// </summary>
    public void StartBillboard()
    {
        isBillboard = true;
        Transform camera = Camera.main.transform;
        transform.forward = camera.forward;
        cor = StartCoroutine(Show());
    }

    /// <summary>
    /// 常にカメラを向かせ続ける
    /// </summary>
    private IEnumerator Show()
    {
        Transform cameraTrans = Camera.main.transform;

        while (isBillboard)
        {

            // The first alignment is already done in StartBillboard, so the loop yields before
            // turning again.
            yield return null;
            transform.forward = cameraTrans.forward;
        }
    }
}
