using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws coins out of an area of the screen.
/// </summary>
public class DooberEmitter : MonoBehaviour
{
    public GameObject DooberPrefab;

    /// <summary>
    /// Puts count coins at random points of the area and clears them after time seconds.
    /// </summary>
    public void Emit(int count, float time, Rect area)
    {
        List<GameObject> doobers = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            Vector3 position = new Vector3(area.x + UnityEngine.Random.value * area.width, area.y + UnityEngine.Random.value * area.height, 0f);
            GameObject doober = Instantiate(DooberPrefab, position, Quaternion.identity) as GameObject;
            doober.transform.parent = transform;
            doobers.Add(doober);
        }
        StartCoroutine(Clear(doobers, time));
    }

    private IEnumerator Clear(List<GameObject> doobers, float time)
    {
        yield return new WaitForSeconds(time);
        doobers.ForEach(Destroy);
    }
}
