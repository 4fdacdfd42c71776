using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

/// <summary>
/// A pooled piece of the map. Activate shows it and runs OnActivate; Deactivate runs
/// OnDeactivate and hides it, which hands it back to ObjectPutter's pool. The timed helpers are
/// coroutines over game time; a new one of a kind cuts the running one short.
/// </summary>
public class MapObject : MonoBehaviour
{
    [SerializeField]
    private SpawnerType mySpawnerType;

    private Transform myTrans;
    private Coroutine moveCor;
    private Coroutine rotateCor;
    private Coroutine scaleCor;

    // Objects put for this one (sides, trees...) that go back to the pool with it, each with the
    // release count it had when put, so one released and reused since is left alone.
    private readonly List<KeyValuePair<MapObject, int>> followers = new List<KeyValuePair<MapObject, int>>();
    private int releaseCount;

    public SpawnerType MySpawnerType { get { return mySpawnerType; } internal set { mySpawnerType = value; } }
    public Transform MyTrans { get { return myTrans != null ? myTrans : transform; } }
    public Vector3 MyWorldPos { get { return MyTrans.position; } protected set { MyTrans.position = value; } }
    public Vector3 Forward { get { return MyTrans.forward; } }
    public Vector3 MyLocalRotation { get { return MyTrans.localEulerAngles; } }

    protected virtual void Awake()
    {
        myTrans = transform;
    }

    protected virtual void OnActivate() {}
    protected virtual void OnDeactivate() {}

    public void Activate()
    {
        gameObject.SetActive(true);
        OnActivate();
    }

    public virtual void Deactivate()
    {
        if (!gameObject.activeSelf) return;

        OnDeactivate();
        releaseCount++;
        StopTweens();
        gameObject.SetActive(false);

        var list = followers.ToArray();
        followers.Clear();
        foreach (var pair in list)
        {
            if (pair.Key != null && pair.Key.releaseCount == pair.Value) pair.Key.Deactivate();
        }
    }

    internal void AddFollower(MapObject follower)
    {
        followers.Add(new KeyValuePair<MapObject, int>(follower, follower.releaseCount));
    }

    /// <summary>
    /// Shows or hides every model under this object.
    /// </summary>
    public virtual void Show()
    {
        foreach (var model in GetComponentsInChildren<MapModel>(true)) model.Show();
    }

    public virtual void Hide()
    {
        foreach (var model in GetComponentsInChildren<MapModel>(true)) model.Hide();
    }

    /// <summary>
    /// Only obstacles can be launched; a plain map object stays where it is.
    /// </summary>
    public virtual void Lanch() {}

    public void OnHittedEnter(Collider coll)
    {
        OnHittedEnter(coll.transform);
    }

    /// <summary>
    /// Hit reported by a model trigger; nothing happens unless a subclass handles it.
    /// </summary>
    protected virtual void OnHittedEnter(Transform coll) {}

    /// <summary>
    /// True while the player is within 20 units.
    /// </summary>
    public bool IsNearPlayer()
    {
        var manager = GameManager.Instance as ThisGameManager;
        if (manager == null || manager.Player == null) return false;
        return (manager.Player.transform.position - MyWorldPos).sqrMagnitude < 20f * 20f;
    }

    public void MoveWorldPos(Vector3 pos)
    {
        Stop(ref moveCor);
        MyTrans.position = pos;
    }

    public void MoveWorldPos(Vector3 to, float duration, Action onFinished)
    {
        var from = MyTrans.position;
        Restart(ref moveCor, Tween(duration, t => MyTrans.position = Vector3.Lerp(from, to, t), onFinished));
    }

    public void MoveLocalPos(Vector3 from, Vector3 to, float duration)
    {
        Restart(ref moveCor, Tween(duration, t => MyTrans.localPosition = Vector3.Lerp(from, to, t), null));
    }

    public void UpdateWorldRotation(Vector3 angle)
    {
        Stop(ref rotateCor);
        MyTrans.rotation = Quaternion.Euler(angle);
    }

    public void UpdateLocalRotation(Vector3 angle)
    {
        Stop(ref rotateCor);
        MyTrans.localRotation = Quaternion.Euler(angle);
    }

    public void UpdateLocalRotation(Vector3 from, Vector3 to, float duration)
    {
        Restart(ref rotateCor, Tween(duration, t => MyTrans.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, t)), null));
    }

    public void Rotate(Vector3 angle, Space space)
    {
        MyTrans.Rotate(angle, space);
    }

    public void ChangeScale(Vector3 scale)
    {
        Stop(ref scaleCor);
        MyTrans.localScale = scale;
    }

    public void ChangeScale(Vector3 from, Vector3 to, float duration, Action onFinished = null)
    {
        Restart(ref scaleCor, Tween(duration, t => MyTrans.localScale = Vector3.Lerp(from, to, t), onFinished));
    }

    private void Restart(ref Coroutine cor, IEnumerator routine)
    {
        Stop(ref cor);
        cor = StartCoroutine(routine);
    }

    private void Stop(ref Coroutine cor)
    {
        if (cor != null) StopCoroutine(cor);
        cor = null;
    }

    private void StopTweens()
    {
        Stop(ref moveCor);
        Stop(ref rotateCor);
        Stop(ref scaleCor);
    }

    /// <summary>
    /// Linear from 0 to 1 over duration; the last step is exactly 1, then onFinished runs.
    /// </summary>
    private IEnumerator Tween(float duration, Action<float> apply, Action onFinished)
    {
        float timer = 0f;
        float rate = 0f;
        while (rate < 1f)
        {
            timer += Time.deltaTime;
            rate = duration <= 0f ? 1f : Mathf.Clamp01(timer / duration);
            apply(rate);
            if (rate < 1f) yield return null;
        }
        if (onFinished != null) onFinished();
    }
}
