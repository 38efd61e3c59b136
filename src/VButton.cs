/*
 * Turns a UI element into a button that reports clicks through one static subject shared by all
 * instances, with listeners filtering by nameObject and id. Each instance can hold a state index
 * that picks its sprite and its click sound, and can step that state by itself instead of
 * reporting. GetButton finds instances by name and id, using a static list filled on first lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using System.Linq;

public class VButton : MonoBehaviour {
    public static List<VButton> listObject = new List<VButton>();
    public static Subject<VButton> onClick = new Subject<VButton>();

    [Header("Настройки")]
    public string nameObject;
    public int id;
    public bool isAutoChangeState = false;
    public IntReactiveProperty state;
    public List<string> soundNames;
    public KeyCode key;

    [Header("Ресурсы")]
    public List<Sprite> sprites;
    [Header("Параметры")]
    public BoolReactiveProperty isPush = new BoolReactiveProperty(false);
    [HideInInspector]
    public Image image;
    [HideInInspector]
    public Button btn;

    Color startColor;

    void OnEnable()
    {
        SetOnEnable();
    }

    /// <summary>
    /// Components are looked up only when image is unset, so later calls reuse them; btn is read
    /// only when there is no Image, and the Button branch below then takes the clicks.
    /// </summary>
    public void SetOnEnable()
    {
        if(image == null)
        {
            image = GetComponent<Image>();
            if (image)
            {
                startColor = image.color;
            }
            else
            {
                btn = GetComponent<Button>();
            }
        }        

        if (image != null)
        {
            // Shows the sprite at the state index; a state past the end of sprites leaves the
            // current sprite.
            state.TakeUntilDisable(this).Subscribe(x => 
            {
                if (sprites.Count > x)
                {
                    image.sprite = sprites[x];
                }
            });
            image.OnPointerClickAsObservable().TakeUntilDisable(this).Subscribe(_ => 
            { 
                //-Для определения кнопки без звука
                if(soundNames.Count > state.Value && soundNames[state.Value] != "-")
                {
                    // An empty entry in soundNames plays the default tap clip; a "-" entry plays
                    // nothing.
                    VSound.Play(soundNames.Count <= state.Value || soundNames[state.Value] == string.Empty ? VSound.TAP_CLIP_NAME : soundNames[state.Value]);
                }
                // Auto-state buttons only cycle their own state and do not report the click to
                // onClick.
                if (!isAutoChangeState)
                {
                    onClick.OnNext(this);
                }
                else
                {
                    NextState();
                }
            });

            // Pressed state follows the first touch or the left mouse button only.
            image.OnPointerDownAsObservable().TakeUntilDisable(this).Where(e => e.pointerId == 0 || e.button == PointerEventData.InputButton.Left).Subscribe(_ => isPush.Value = true);
            image.OnPointerUpAsObservable().TakeUntilDisable(this).Where(e => e.pointerId == 0 || e.button == PointerEventData.InputButton.Left).Subscribe(_ => isPush.Value = false);
        }
        else
        {
            btn.OnPointerClickAsObservable().TakeUntilDisable(this).Subscribe(_ =>
            {
                //-Для определения кнопки без звука
                if (soundNames.Count > state.Value && soundNames[state.Value] != "-")
                {
                    VSound.Play(soundNames.Count <= state.Value || soundNames[state.Value] == string.Empty ? VSound.TAP_CLIP_NAME : soundNames[state.Value]);
                }
                onClick.OnNext(this);
            });
        }
    }

    public void NextState()
    {
        // Wraps to 0 after the last sprite: with 3 sprites, the state goes 0, 1, 2, 0. The state
        // != 0 check means a button with one sprite still steps from 0 to 1, then wraps back.
        if (state.Value + 1 >= sprites.Count && state.Value != 0)
        {
            state.Value = 0;
        }
        else
        {
            state.Value++;
        }
    }

    public static VButton GetButton(string nameObject, int id = 0)
    {
        VButton v = listObject.FirstOrDefault(x => x.nameObject == nameObject && x.id == id);
        if (v == null)
        {
            // FindObjectsOfTypeAll also returns inactive objects; a match is cached in listObject,
            // and when there is none the method logs an error and returns null.
            VButton[] vArr = Resources.FindObjectsOfTypeAll<VButton>();
            v = vArr.FirstOrDefault(x => x.nameObject == nameObject && x.id == id);
            if(v != null)
            {
                listObject.Add(v);
            }
            else
            {
                Debug.LogError("Кнопки с именем <b>" + nameObject + "</b> не существует");
            }
        }
        return v;
    }
}
