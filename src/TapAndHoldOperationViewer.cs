/*
 * Loops a tap-and-hold hint. The circle grows while the finger tilts and the first message is
 * bright. Then the circle hides, the finger straightens and the second message brightens. This
 * repeats repeatCount times, then everything fades out and the part deactivates. On level 0 with
 * the tutorial in use, the hint stays off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

/// <summary>
/// 長押しを行うバルーンが表示されているように感じさせる
/// </summary>
public class TapAndHoldOperationViewer : uGUIParts
{
    ImageParts finger;
    ImageParts tapArea;
    Coroutine cor;

    // 表示を繰り返す回数
    [SerializeField]
    private int repeatCount = 100;

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        finger = transform.Find("Finger").GetComponent<ImageParts>();
        tapArea = transform.Find("Circle").GetComponent<ImageParts>();
        // Order matters: index 0 is the hold text and index 1 the release text, and PlayShowing
        // highlights them in turn.
        messageList.Add(transform.Find("TapAndHoldText").GetComponent<BaseTextParts>());
        messageList.Add(transform.Find("ReleaseText").GetComponent<BaseTextParts>());
    }

    protected override bool CanActivate()
    {
        // On the first level the hint is skipped, and also deactivated, when the stage uses its
        // tutorial.
        if (LevelManager.Instance.CurrentLevel == 0)
        {
            if (((ThisStageManager)StageManager.Instance).IsUseTutorial)
            {
                Deactivate();
                return false;
            }
            else
                return true;
        }
        else
            return true;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        // Stopping an earlier run keeps two loops from driving the same images at once.
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(PlayShowing());

    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (cor != null)
        {
            StopCoroutine(cor);
        }
    }

    private IEnumerator PlayShowing()
    {
        if (!tapArea.IsActive)
        {
            tapArea.Activate();
        }

        // White with alpha 0, used as the target for the final fade.
        Color transparent = Color.white - new Color(0, 0, 0, 1);

        for (int n = 0; n < repeatCount; n++)
        {
            // フェードイン
            tapArea.ChangeScale(Vector3.zero);
            tapArea.Show();
            tapArea.ChangeScale(Vector3.one, 1.5f);
            finger.transform.localRotation = Quaternion.Euler(30, 0, 0);
            messageList[0].ChangeTextColor(Color.white);
            // An alpha of 1 - 0.6 = 0.4 dims the message that is not in use.
            messageList[1].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));

            // Each cycle lasts 3 seconds, so the default 100 repeats take about 300 seconds before
            // the fade.
            yield return new WaitForSeconds(1.5f);

            tapArea.Hide();
            finger.transform.localRotation = Quaternion.Euler(0, 0, 0);
            messageList[0].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));
            messageList[1].ChangeTextColor(Color.white);
            yield return new WaitForSeconds(1.5f);
        }

        // 退場
        finger.ChangeColor(transparent, 1f);
        tapArea.ChangeColor(transparent, 1f);

        messageList[0].ChangeTextColor(transparent, 1);
        messageList[1].ChangeTextColor(transparent, 1);

        yield return new WaitForSeconds(1.0f);

        Deactivate();

    }

    List<BaseTextParts> messageList = new List<BaseTextParts>();

}
