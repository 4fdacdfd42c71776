using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A particle effect, often pooled through ObjectPutter. The generic PlayEffect takes a world
/// position unless a subclass reads its parameter otherwise.
/// </summary>
public class BaseEffect : MonoBehaviour
{
    /// <summary>
    /// Sorting layer names the effect's renderers can be drawn in.
    /// </summary>
    public enum SortingLayerType
    {
        Default,
        BackGround
    }

    private ParticleSystem myEffect;
    private Coroutine finishCor;

    public ParticleSystem MyEffect
    {
        get
        {
            if (myEffect == null) myEffect = GetComponent<ParticleSystem>();
            if (myEffect == null) myEffect = GetComponentInChildren<ParticleSystem>(true);
            return myEffect;
        }
    }

    protected virtual void Awake()
    {
        myEffect = MyEffect;
    }

    public virtual void PlayEffect()
    {
        Play();
    }

    public virtual void PlayEffect<T>(T param)
    {
        if (param is Vector3) transform.position = (Vector3)(object)param;
        Play();
    }

    public virtual void PlayEffect<T>(T param, SortingLayerType layerType)
    {
        foreach (var effectRenderer in GetComponentsInChildren<Renderer>(true)) effectRenderer.sortingLayerName = layerType.ToString();
        PlayEffect(param);
    }

    public void Play()
    {
        MyEffect.Play();
    }

    /// <summary>
    /// onFinished runs once the particles have all died; a new Play replaces the pending call.
    /// </summary>
    public void Play(Action onFinished)
    {
        Play();
        if (finishCor != null) StopCoroutine(finishCor);
        finishCor = StartCoroutine(WaitFinish(onFinished));
    }

    public void Stop()
    {
        MyEffect.Stop();
    }

    public void Emit(int count)
    {
        MyEffect.Emit(count);
    }

    private IEnumerator WaitFinish(Action onFinished)
    {
        yield return null;
        while (MyEffect.isPlaying || 0 < MyEffect.particleCount) yield return null;
        finishCor = null;
        onFinished();
    }
}
