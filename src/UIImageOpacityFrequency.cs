using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an image pulsing its alpha between 0 and 1, frequency times a second, or hides it.
/// </summary>
[RequireComponent(typeof(Image))]
public class UIImageOpacityFrequency : MonoBehaviour
{
    [SerializeField]
    private float frequency = 1f;

    private Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    public void Enable(bool show)
    {
        gameObject.SetActive(show);
    }

    void Update()
    {
        Color col = image.color;
        col.a = (Mathf.Sin(Time.time * frequency * 2f * Mathf.PI) + 1f) / 2f;
        image.color = col;
    }
}
