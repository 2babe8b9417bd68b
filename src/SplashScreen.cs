/*
 * Shows a logo splash while MainMenu loads additively underneath. The first timer fades the logo
 * in. The callback passed with it adds a second timer that fades the logo and the black background
 * out, and loads Tutorial_01 on first start. Update ticks timers by index, so a timer added during
 * a tick is also ticked in that pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _logo;
    [SerializeField]
    private SpriteRenderer _bg;

    List<Timer> _timers = new List<Timer>();

    [SerializeField]
    private float fadeSpeed = 0.5f;

    // Use this for initialization
    void Awake()
    {
        Application.LoadLevelAdditive("MainMenu");

        _bg.color = Color.black;
        _logo.color = new Color(1, 1, 1, 0f);

        _timers.Add(new Timer(2, () =>
        {
            _timers.Add(new Timer(2, null, () =>
            {
                _logo.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, _logo.color.a - Time.deltaTime * fadeSpeed);
                _bg.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, _bg.color.a - Time.deltaTime * fadeSpeed);
            }));

            if(GamePrefs.FirstStart)
            {
                Application.LoadLevel("Tutorial_01");
            }

        }, () =>
        {
            // Lerp from alpha 0 to 1 yields alpha t, so each call adds deltaTime * fadeSpeed. At
            // 0.5, a full fade takes two seconds.
            _logo.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, _logo.color.a + Time.deltaTime * fadeSpeed);
        }));



    }

    // Update is called once per frame
    void Update()
    {
        if (_timers != null)
            for (int i = 0; i < _timers.Count; i++)
            {
                if (_timers[i] != null) _timers[i].TickTimer();
            }
    }
}
