/*
 * Spawns copies of UIvfx at this object one at a time and tweens each to a destination with
 * iTween, destroying each one second after its travel time.
 */
using System.Collections;
using UnityEngine;

public class UI_VFX_FromTo : MonoBehaviour
{
    public GameObject UIvfx; //*** ParticleSystem UI !! ***
    public void FromTo(GameObject destination, float amount, float rate, float time)
    {
        StartCoroutine(FromToCo(destination, amount, rate, time));
    }

    IEnumerator FromToCo(GameObject destination, float amount, float rate, float time)
    {
        // amount is a float, so the count rounds up: 2.5 spawns three. Each copy reads the
        // destination's position when spawned, and the wait uses scaled time while the tween
        // ignores it.
        for (int i = 0; i < amount; i++)
        {
            GameObject vfx = Instantiate(UIvfx, transform.position, Quaternion.identity);
            vfx.transform.SetParent(transform);
            vfx.transform.localScale = Vector3.one;

            iTween.MoveTo(vfx, iTween.Hash("position", destination.transform.position, "easetype", iTween.EaseType.easeInQuad, "ignoretimescale", true, "time", time));
            Destroy(vfx, time + 1);
            yield return new WaitForSeconds(rate);
        }
    }
}
