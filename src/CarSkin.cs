/*
 * Visual skin of a car that plays an idle bounce and fires inspector events on activation,
 * deactivation and reactivation, and exposes trail, tire and tail-lamp settings to other code. It
 * can also be turned into a display copy. BecomeReplica gathers every descendant MeshRenderer,
 * moves it to the "UI Obj" layer and turns off its shadows. BecomeShadow then saves each material
 * colour and paints it black, and BecomeNormal puts the saved colours back. That order matters,
 * because the shadow and restore steps read the renderer list that BecomeReplica builds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Dralavel;
using Random = UnityEngine.Random;

public class CarSkin : MapObject
{
    [SerializeField]
    private float traceTrailWidth = 0.1f;

    [SerializeField]
    private float distanceOfTire = 0.4f;

    [SerializeField]
    private bool isShowTailLump = true;

    [SerializeField]
    private Vector3 tailLumpPos = default;

    [SerializeField]
    private Gradient themaColor = default;

    [SerializeField]
    private MatType matType = default;

    [SerializeField]
    private UnityEvent onActivateAction = default;
    [SerializeField]
    private UnityEvent onDeactivateAction = default;
    [SerializeField]
    private UnityEvent onReactivateAction = default;

    public float TraceTrailWidth { get => traceTrailWidth; }
    public float DistanceOfTire { get => distanceOfTire; }
    public bool IsShowTailLump { get => isShowTailLump; }
    public Vector3 TailLumpPos { get => tailLumpPos; }
    public Gradient ThemaColor { get => themaColor; }

    private Coroutine idlingCor = default;

    /// <summary>
    /// Filled by BecomeReplica; BecomeShadow and BecomeNormal walk it in the same order.
    /// </summary>
    private List<Renderer> rendererTransList = default;
    /// <summary>
    /// Saved colours in renderer order, and in slot order within each multi-material renderer, so
    /// they can be matched back by position.
    /// </summary>
    private List<Color> partsColorList = default;

    /// <summary>
    /// Goes straight to OnDeactivate, which stops the idle loop and fires the deactivate event.
    /// </summary>
    public override void Deactivate()
    {
        OnDeactivate();
    }

    public virtual void Reactivate()
    {
        if (idlingCor != null)
        {
            StopCoroutine(idlingCor);
        }
        // Stopping any running loop first keeps only one idle coroutine alive after repeated
        // calls.
        idlingCor = StartCoroutine(Idling());

        onReactivateAction.Invoke();
    }

    protected override void OnActivate()
    {
        if (idlingCor != null)
        {
            StopCoroutine(idlingCor);
        }
        idlingCor = StartCoroutine(Idling());

        onActivateAction.Invoke();
    }

    protected override void OnDeactivate()
    {
        if (idlingCor != null)
        {
            StopCoroutine(idlingCor);
        }

        onDeactivateAction.Invoke();
    }

    /// <summary>
    /// Every 0.25 seconds it calls ChangeScale from unit scale to 1.04 on y, giving a steady pulse
    /// while active.
    /// </summary>
    protected virtual IEnumerator Idling()
    {
        var baseScale = Vector3.one;
        var interval = new WaitForSeconds(0.25f);
        while (true)
        {
            ChangeScale(baseScale, baseScale + (Vector3.up * 0.04f), 0.3f, null);
            yield return interval;
        }
    }

    public virtual void BecomeReplica()
    {
        rendererTransList = new List<Renderer>();
        GetChildren(gameObject, ref rendererTransList);

        // Layer and shadow changes apply only to descendant MeshRenderers, not to the skin's root
        // object.
        var arrCount = rendererTransList.Count;
        for (int i = 0; i < arrCount; i++)
        {
            rendererTransList[i].gameObject.layer = LayerMask.NameToLayer("UI Obj");

            // MeshRendererの場合は影を消す 
            rendererTransList[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

    /// <summary>
    /// Depth-first walk that appends each MeshRenderer under obj in child order.
    /// GetComponentInChildren&lt;Transform&gt; returns obj's own Transform, so the root itself is
    /// never added.
    /// </summary>
    private void GetChildren(GameObject obj, ref List<Renderer> allChildren)
    {
        Transform childTrans = obj.GetComponentInChildren<Transform>();
        int childrenCount = childTrans.childCount;
        if (childrenCount == 0)
        {
            return;
        }

        foreach (Transform child in childTrans)
        {
            var meshRenderer = child.GetComponent<MeshRenderer>();
            if(meshRenderer != null)
            {
                allChildren.Add(meshRenderer);
            }
            GetChildren(child.gameObject, ref allChildren);
        }
    }

    /// <summary>
    /// Needs BecomeReplica to have run first. Each call starts a new list, so a second call without
    /// BecomeNormal in between saves black as the colours to restore.
    /// </summary>
    public virtual void BecomeShadow()
    {
        partsColorList = new List<Color>();

        var arrCount = rendererTransList.Count;
        for (int i = 0; i < arrCount; i++)
        {
            switch (matType)
            {
                case MatType.Single:
                    // Renderer.material gives this renderer its own material instance, so the
                    // black paint does not spread to other objects sharing the asset.
                    partsColorList.Add(rendererTransList[i].material.color);

                    rendererTransList[i].material.color = Color.black;
                    break;
                case MatType.Multi:
                    // Unity returns the materials array as a copy, so the edited array is assigned
                    // back once all slots are changed.
                    var materials = rendererTransList[i].materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        partsColorList.Add(materials[j].color);
                        materials[j].color = Color.black;
                    }
                    rendererTransList[i].materials = materials;
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void BecomeNormal()
    {
        // Nothing is restored if BecomeShadow never ran.
        if (partsColorList == null || partsColorList.Count == 0)
        {
            return;
        }

        var arrCount = rendererTransList.Count;
        var count = 0;
        for (int i = 0; i < arrCount; i++)
        {
            switch (matType)
            {
                case MatType.Single:
                    // In single mode index i lines up, because BecomeShadow saved exactly one
                    // colour per renderer.
                    rendererTransList[i].material.color = partsColorList[i];
                    break;
                case MatType.Multi:
                    var materials = rendererTransList[i].materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        // count runs through the flattened list; for example, two renderers with 2
                        // and 3 slots read entries 0 to 1 and then 2 to 4.
                        materials[j].color = partsColorList[count];

                        count++;
                        // If the renderers now have more slots than were saved, count stays on the
                        // last entry, so the extra slots reuse the final colour instead of reading
                        // past the list.
                        if (partsColorList.Count <= count)
                        {
                            count = partsColorList.Count - 1;
                        }
                    }
                    rendererTransList[i].materials = materials;
                    break;
                default:
                    break;
            }

        }
    }

    private enum MatType
    {
        Single,
        Multi,
    }

}
