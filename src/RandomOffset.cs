/*
 * Restarts the current animation on layer 0 at a random point in its clip, so copies of the same
 * animation run out of step; ChangeOffset can be called again later.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomOffset : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        ChangeOffset();
    }

    public void ChangeOffset()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            AnimatorClipInfo[] clipInfo = anim.GetCurrentAnimatorClipInfo(0);
            // The offset is a float between 0 and the clip length, e.g. 0.7 for a 2-second clip,
            // and is passed as fixed time in seconds.
            float randomOffset = Random.Range(0, clipInfo[0].clip.length);
            anim.PlayInFixedTime(clipInfo[0].clip.name, 0, randomOffset);
        }
        else
        {
			Debug.LogError("Random Offset --- " + this.gameObject.name + " does NOT have an animator attached");
        }
    }
}
