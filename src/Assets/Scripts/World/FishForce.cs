/*
 * Swims a fish in a loop around a flat circle of radius 60 centred on where it was placed, while
 * its head and tail sway from side to side. Start builds the path, moves the fish onto the first
 * point and turns the head and tail to their positive angles. The coroutine then starts looping
 * tweens that swing each part to the opposite angle and back.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class FishForce : MonoBehaviour
{
    public Transform Head;

    public Transform Tail;

    private Vector3[] _path;
    private int nextPoint;
    public float HeadAngle = 20f;
    private Vector3 nextWaypoint;
    public float TailAngle = 40f;

    private void Start()
    {
        InitPath();
        nextWaypoint = _path.First();
        Head.localRotation = Quaternion.Euler(Vector3.up * HeadAngle);
        Tail.localRotation = Quaternion.Euler(Vector3.up * TailAngle);
        StartCoroutine(DoAnimation());
    }

    private IEnumerator DoAnimation()
    {
        // A random delay of 0 to 2 seconds means fish that start together do not move in step.
        yield return new WaitForSeconds(Random.Range(0f, 2f));
        Head.DOLocalRotate(Vector3.down * HeadAngle, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
        Tail.DOLocalRotate(Vector3.down * TailAngle, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
        // With Incremental loops, each new loop is shifted by the offset from the path's start to
        // its end. The last point equals the first, so that offset is zero and every lap retraces
        // the same circle.
        transform.DOPath(_path, 40f, PathType.CatmullRom).SetLookAt(0.01f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).Play();
    }

    private void InitPath()
    {
        // Five points with an angle step of 2π/4 fall at 0°, 90°, 180°, 270° and 360°, so the
        // fifth point lands on the first and closes the circle.
        _path = new Vector3[5];
        for (var i = 0; i < _path.Length; i++)
            _path[i] = new Vector3(
                transform.position.x + Mathf.Cos(i * 2 * Mathf.PI / (_path.Length - 1)) * 60,
                transform.position.y,
                transform.position.z + Mathf.Sin(i * 2 * Mathf.PI / (_path.Length - 1)) * 60);
        transform.position = _path[0];
    }
}
