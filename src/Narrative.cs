/*
 * Typewriter text with a fade-out. With playSound it reveals textData one character at a time
 * after textStartDelay and plays a typing sound each time; without it, the whole text shows at
 * once. Fade then lowers alpha until the object deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class Narrative : MonoBehaviour
{

    public bool playSound;
    public string textData;
    public float textSpeed;
    public float textStartDelay;

    private AudioSource typingSfx;
    private Text text;
    private float textTime;
    private int textCount;
    private float textComma = 0.5f;
    public float fadeSpeed;
    private bool state;
    private float alpha = 1.0f;

    // Use this for initialization
    void Start()
    {
        typingSfx = GetComponent<AudioSource>();
        text = GetComponent<Text>();
        textTime = Time.time + textStartDelay;

        if (playSound){ text.text = string.Empty; } else { text.text = textData; }
    }

    // Update is called once per frame
    void Update()
    {
        // At most one character appears per frame, so times that are missed catch up one per
        // frame.
        if (playSound && textCount < textData.Length && Time.time > textTime)
        {
            typingSfx.Play();
            text.text += textData[textCount];
            // Commas add a half-second pause; for example, with textSpeed 0.05 the letter after
            // "a," comes 0.55 s later.
            if (textData[textCount].ToString() == ","){ textTime += textComma; }
            textCount++;
            textTime += textSpeed;
        }

        if (state)
        {
            alpha -= fadeSpeed * Time.deltaTime;
            if (alpha < 0.0f){ gameObject.SetActive(false); }
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }

    public void Fade()
    {
        state = true;
    }
}
