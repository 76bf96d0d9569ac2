/*
 * Fades the scene fog toward DungeonFogCollor on entering a dungeon and back to the starting fog
 * color on leaving. Awake records the current RenderSettings fog color as the tween's start and
 * hooks the finish callback; it needs a TweenColor on the same GameObject. Each entry or exit
 * plays the tween and runs a coroutine that copies the tween's value into the fog every frame
 * until the tween finishes.
 */
using UnityEngine;
using System.Collections;

public class FogController : SingletonBehaviour<FogController>
{
    public Color DungeonFogCollor;
    public Color _currentColor;

    private Color _originalColor;
    private TweenColor _tweener;
    // Use this for initialization
    void Awake()
    {
        _originalColor = RenderSettings.fogColor;
        _tweener = GetComponent<TweenColor>();
        _tweener.from = _originalColor;
        _tweener.AddOnFinished(OnTweenFinished);
	}

    public void OnEnterDungeon()
    {
        _tweener.to = DungeonFogCollor;
        _tweener.PlayForward();

        // Stopping first means a repeated call during a fade leaves one copying coroutine, not
        // two.
        StopCoroutine("ChangeForRoutine");
        StartCoroutine("ChangeForRoutine");
    }

    private void OnTweenFinished()
    {
        StopCoroutine("ChangeForRoutine");
    }

    IEnumerator ChangeForRoutine()
    {
        while (true)
        {
            _currentColor = _tweener.value;
            RenderSettings.fogColor = _tweener.value;
            yield return 0;
        }
    }

    public void OnEndDungeon()
    {
        _tweener.PlayReverse();
        
        StopCoroutine("ChangeForRoutine");
        StartCoroutine("ChangeForRoutine");
    }
}
