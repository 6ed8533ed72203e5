// Stand-in for the iTween library: the four calls the game makes (MoveTo, ScaleTo, RotateAdd,
// ShakePosition, each with a GameObject, a Vector3 and a time in seconds). Each call adds an
// iTween component to the target that moves it evenly over the time in its Update (Time.deltaTime,
// so tweens follow the frame loop and pause with Time.timeScale) and then removes itself.
// A shake offsets the local position randomly within the amount, fading out, and ends where it began.
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Scale, RotateAdd, Shake }

    Kind kind;
    Vector3 from, to;
    float duration, elapsed;
    bool running;

    public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, Kind.Move, target.transform.position, position, time); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Kind.Scale, target.transform.localScale, scale, time); }
    public static void RotateAdd(GameObject target, Vector3 amount, float time) { Launch(target, Kind.RotateAdd, Vector3.zero, amount, time); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, target.transform.localPosition, amount, time); }

    static void Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, float time)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind; t.from = from; t.to = to; t.duration = time; t.running = true;
    }

    void Update()
    {
        if (!running) { Destroy(this); return; }   // a copy made by Instantiate carries no tween
        float before = duration <= 0 ? 0 : Mathf.Clamp01(elapsed / duration);
        elapsed += Time.deltaTime;
        float p = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        switch (kind)
        {
            case Kind.Move: transform.position = Vector3.Lerp(from, to, p); break;
            case Kind.Scale: transform.localScale = Vector3.Lerp(from, to, p); break;
            case Kind.RotateAdd: transform.Rotate(to * (p - before)); break;
            case Kind.Shake:
                float fade = 1 - p;
                transform.localPosition = from + new Vector3(Random.Range(-1f, 1f) * to.x, Random.Range(-1f, 1f) * to.y, Random.Range(-1f, 1f) * to.z) * fade;
                break;
        }
        if (p >= 1)
        {
            if (kind == Kind.Shake) transform.localPosition = from;
            running = false;
            Destroy(this);
        }
    }
}
