/*
 * Builds a sliding language-selection panel. At start it clones a template button once for each
 * language from the translation manager, stacks the clones downward and computes the panel's open
 * position from their count. Clicking a language makes it current, slides the panel back and
 * reloads the translated logo image. The panel moves between closed, opening, opened and closing
 * states: toggle_panel switches the state, and Update animates the move with SmoothDamp until the
 * vertical speed settles.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LanguagePanel : MonoBehaviour {
    /// <summary>
    /// Y of the panel when open; it starts at minus half a spacing and grows by one spacing for
    /// each language.
    /// </summary>
    float panel_opened_y;
    float button_spacing = 120f;
    bool opening_panel;
    bool closing_panel;
    bool panel_opened = false;
    bool panel_closed = true;
    /// <summary>
    /// SmoothDamp's running velocity is shared by both directions, so it is reset whenever motion
    /// stops or reverses.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    float smoothTime = 0.1f;
    Vector3 closed_position, opened_position;
    GameObject pnl_languages;
    /// <summary>
    /// Keeps Update idle until Start has built the buttons and the open position.
    /// </summary>
    bool loaded = false;
    public SpriteRenderer image_object;

    // Use this for initialization
    public void Start() {
        pnl_languages = GameObject.Find("pnl_languages");
        closed_position = pnl_languages.transform.position;

        GameObject baseButton = GameObject.Find("btn_langBase");
        // Scales the template's height by the screen height over a 480-pixel reference; for
        // example, a 40-unit button on a 960-pixel-tall screen gives a spacing of 80.
        float ratio = (float)Screen.height / 480;
        button_spacing = ((RectTransform)baseButton.transform).rect.height * ratio;

        panel_opened_y = -button_spacing / 2;
        string[] languages = TranslationManager.instance.GetLanguages();
        int i = 0;
        TranslationManager.instance.debug("y:" + baseButton.transform.position.y);

        foreach (string lang in languages) {
            GameObject g = Instantiate(baseButton) as GameObject;
            g.transform.SetParent(baseButton.transform.parent);
            g.transform.localScale = Vector3.one;
            // Each clone sits i spacings below the template, so the first clone overlaps the
            // template, which is hidden after the loop.
            g.transform.position = new Vector3(baseButton.transform.position.x, baseButton.transform.position.y - (button_spacing * i), baseButton.transform.position.z);
            g.name = "btn_lang_" + lang;
            g.GetComponentInChildren<Text>().text = lang.ToUpper();
            // Each listener gets the language of its own iteration.
            g.GetComponent<Button>().onClick.AddListener(() => LanguageButtonClick(lang));
            TranslationManager.instance.debug(lang.ToUpper() + " y: " + g.transform.position.y);
            panel_opened_y += button_spacing;
            i++;
        }
        baseButton.SetActive(false);
        // Example: three languages with a spacing of 80 give -40 + 240 = 200 as the open y; x and
        // z stay at the closed position.
        opened_position = new Vector3(closed_position.x, panel_opened_y, closed_position.z);
        TranslateLogo();
        loaded = true;
    }

    void LanguageButtonClick(string language) {
        TranslationManager.instance.SetCurrentLanguage(language);
        toggle_panel();

        // Looks up the logo for the language just set; the sentinel string means no image exists,
        // and the current sprite is kept.
        string path = TranslationManager.instance.TranslateImagePath("logo");

        if (path != "[translation not found]") {
            SpriteRenderer spriteRenderer = GameObject.FindGameObjectWithTag("MenuLogo").GetComponent<SpriteRenderer>();
            byte[] fileData = File.ReadAllBytes(path);
            // The 2x2 size is a placeholder, because LoadImage resizes the texture to the decoded
            // image.
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(fileData);

            // A bottom-left pivot and the old sprite's pixels per unit keep the new logo at the
            // same scale.
            Sprite newSprite = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0), spriteRenderer.sprite.pixelsPerUnit);
            spriteRenderer.sprite = newSprite;
        }
    }

    /// <summary>
    /// Performs the same logo load as a language click, but for image_object, using the language
    /// that is current at start.
    /// </summary>
    void TranslateLogo() {
        string path = TranslationManager.instance.TranslateImagePath("logo");

        if (path != "[translation not found]") {
            byte[] fileData = File.ReadAllBytes(path);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(fileData);

            Sprite newSprite = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0), image_object.sprite.pixelsPerUnit);
            image_object.sprite = newSprite;
        }
    }

    public void toggle_panel() {
        // Opened goes to closing and closed goes to opening; a toggle during motion reverses the
        // direction and clears velocity so the reversal starts from rest.
        if (panel_opened) {
            closing_panel = true;
            opening_panel = false;
            panel_closed = false;
            panel_opened = false;
        }
        else if (panel_closed) {
            closing_panel = false;
            opening_panel = true;
            panel_closed = false;
            panel_opened = false;
        }
        else if (opening_panel) {
            closing_panel = true;
            opening_panel = false;
            panel_closed = false;
            panel_opened = false;
            velocity = Vector3.zero;
        }
        else if (closing_panel) {
            closing_panel = false;
            opening_panel = true;
            panel_closed = false;
            panel_opened = false;
            velocity = Vector3.zero;
        }
    }

    // Update is called once per frame
    void Update() {
        if (loaded) {
            if (opening_panel) {
                pnl_languages.transform.position = Vector3.SmoothDamp(pnl_languages.transform.position, opened_position, ref velocity, smoothTime);
                // check if it's opened
                if (velocity.y < 0.5f) {
                    // stop opening
                    opening_panel = false;
                    // The panel counts as opened once its upward speed drops under 0.5 units per
                    // second; its position stays wherever SmoothDamp left it.
                    panel_opened = true;
                    velocity = Vector3.zero;
                }
            }
            if (closing_panel) {
                pnl_languages.transform.position = Vector3.SmoothDamp(pnl_languages.transform.position, closed_position, ref velocity, smoothTime);
                // check if it's closed
                if (velocity.y > -0.5f) {
                    // stop closing
                    closing_panel = false;
                    // The panel counts as closed once its downward speed is under 0.5; the
                    // position is not snapped either.
                    panel_closed = true;
                    velocity = Vector3.zero;
                }
            }
        }
    }
}
