/*
 * Loads the Menu scene in the background while a randomly chosen animal walks across the screen.
 * It then plays the animal's finish animation and the portal-closing animation before letting the
 * new scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour {

    public Transform[] animals;
    public Animator portalAnimator;

    // Use this for initialization
    IEnumerator Start()
    {

		AsyncOperation operation = SceneManager.LoadSceneAsync("Menu");
		// Holding activation keeps the scene hidden until the animation ends. Unity reports
		// progress only up to 0.9 while activation is held, which is why the loop below uses a
		// 0.89 threshold.
		operation.allowSceneActivation = false;



		if (animals == null || animals.Length == 0)
        {
			operation.allowSceneActivation = true;
            yield break;
        }
        Transform animal = animals[UnityEngine.Random.Range(0, animals.Length)];
        if (animal != null)
        {
            animal.gameObject.SetActive(true);
            Vector3 end = new Vector3(1.5f, animal.position.y, 0);
            Vector3 start = new Vector3(-1.5f, animal.position.y, 0);
            Animator anim = animal.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Move");
            }
            while (operation.progress < 0.89f)
            {
                // Progress drives position directly: at 0.45 the animal is at x = -1.5 + 3 × 0.45
                // = -0.15.
                animal.localPosition = Vector3.Lerp(start, end, operation.progress);
                yield return new WaitForFixedUpdate();
            }
            if (anim != null)
            {
                anim.Play("Move");
            }
            animal.position = end;
            if (anim != null && portalAnimator != null)
            {
                anim.Play("Done");
                // It waits 0.4 s for the finish animation, then 1.3 s for the portal to close,
                // before activation.
                yield return new WaitForSeconds(0.4f);
                portalAnimator.Play("portalClosing");
                yield return new WaitForSeconds(1.3f);
				operation.allowSceneActivation = true;
            }
        }
		operation.allowSceneActivation = true;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
