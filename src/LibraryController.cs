/*
 * Base for components that react to an environment change. NewEnvironment cancels this component's
 * running coroutines, then starts the subclass's Apply, which can call Transition to tween a value
 * over time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class LibraryController : MonoBehaviour
{
    // Functions
    public void NewEnvironment(Environment environment)
    {
        StopAllCoroutines();
        StartCoroutine(Apply(environment));
    }

    protected abstract IEnumerator Apply(Environment environment);

    protected IEnumerator Transition(float targetTime, float startValue, float endValue, UnityAction<float> action)
    {
        float lerpTime = 0.0f;
        // Mathf.Lerp clamps progress to 1, so the last frame passes exactly endValue even when
        // lerpTime overshoots.
        while (lerpTime < targetTime)
        {
            lerpTime += Time.deltaTime;
            float progress = lerpTime / targetTime;
            float value = Mathf.Lerp(startValue, endValue, progress);
            if (action != null)
                action(value);
            yield return null;
        }
    }
}
