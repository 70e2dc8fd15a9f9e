using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A text that rises from a point and goes away.
/// </summary>
public class FlyupText : MonoBehaviour
{
    public tk2dTextMesh Text;

    public void Fire(string text, Vector3 position)
    {
        transform.position = position;
        Text.text = text;
        Text.Commit();
        HOTween.To(transform, 1.5f, new TweenParms().Prop("position", new Vector3(0f, 100f, 0f), true).OnComplete(() => Destroy(gameObject)));
    }
}
