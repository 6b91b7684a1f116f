/*
 * Shows one tutorial step over the menu: an NPC picture, a speech bubble, and one of four
 * interaction modes. It reports progress through callbacks. Initialize stores the command and
 * callbacks, then builds the step at once, or for a positive delay hides everything and builds it
 * after a coroutine wait. DoInit takes every visual from m_tuCommand.m_data. ClickArea and
 * Highlight steps also dim the screen with a mask whose uvRect is computed from the target area's
 * position and scale. Clicks and drag-and-drop results end the step through DoFinalize, which
 * fires onFinished at most once.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// CommonTutorial script attached on CommonTutorial prefab
/// </summary>
public class UIMenuCommonTutorial : MenuRootController
{
    /// <summary>
    /// Picture pivot
    /// </summary>
    public Transform m_transTexPivot;

    /// <summary>
    /// Prefab root
    /// </summary>
    public Transform m_transPrefabRoot;

    /// <summary>
    /// NPC picture
    /// </summary>
    public UITexture m_texNPC;

    /// <summary>
    /// Bubble background
    /// </summary>
    public Transform m_transBubble;

    /// <summary>
    /// Enabled only when the step has localized text; its sprite name comes from the step data or a
    /// default.
    /// </summary>
    public UISprite m_sprBubble;

    /// <summary>
    /// Text label
    /// </summary>
    public UILabel m_lbText;

    /// <summary>
    /// Gray cover and click area
    /// </summary>
    public UITexture m_texMask;

    /// <summary>
    /// In ClickArea mode this takes the click area's scale, while the position goes on
    /// m_transClickArea.
    /// </summary>
    public Transform m_transFingerCollider;

    /// <summary>
    /// Click area
    /// </summary>
    public UnityEngine.Transform m_transClickArea;

    /// <summary>
    /// Dag and Drop controller
    /// </summary>
    public UIAnimController m_animDragDrop;

    /// <summary>
    /// Drag collider
    /// </summary>
    public Transform m_transDragCollider;

    /// <summary>
    /// Drop collider
    /// </summary>
    public Transform m_transDropCollider;

    /// <summary>
    /// Drag finger sprite
    /// </summary>
    public UISprite m_sprDragFinger;

    /// <summary>
    /// Drag and drop arrow
    /// </summary>
    public UISprite m_sprDragArrow;

    /// <summary>
    /// Drag and drop area
    /// </summary>
    public UnityEngine.Transform m_transDragAndDrop;

    /// <summary>
    /// Highlight controller
    /// </summary>
    public UIAnimController m_animHighlight;

    /// <summary>
    /// Frame1
    /// </summary>
    public UISprite m_sprFrame1;

    /// <summary>
    /// Frame2
    /// </summary>
    public UISprite m_sprFrame2;

    /// <summary>
    /// Highlight area
    /// </summary>
    public UnityEngine.Transform m_transHighlight;

    public UISprite m_sprBG;

    public UIAnimController m_animPicture;
    /// <summary>
    /// Played when the bubble appears; its completion reopens the input blocked in DoInit.
    /// </summary>
    public UIAnimController m_animBubble;
    
    /// <summary>
    /// Command instance
    /// </summary>
    private TutorialCommand m_tuCommand;

    /// <summary>
    /// On finished call back
    /// </summary>
    private Action m_onFinished;

    /// <summary>
    /// Called with true on press-down, and with false on a release that does not land on a
    /// UITutorialDropTarget.
    /// </summary>
    private Action<bool> m_onPressed;
    /// <summary>
    /// Forwarded on each drag event of the drag-and-drop area.
    /// </summary>
    private Action m_onDragged;
    

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="tuCommand">Tutorial command</param>
    /// <param name="onFinished">On finished call back</param>
    public void Initialize(TutorialCommand tuCommand, Action onFinished, Action<bool> onPressed, Action onDragged, float delay)
    {
        // Stored before either build path, so both the immediate and the delayed build see the
        // same command and callbacks.
        m_tuCommand = tuCommand;
        m_onFinished = onFinished;
        m_onPressed = onPressed;
        m_onDragged = onDragged;

        // Zero or negative delay builds at once.
        if(delay <= 0f)
        {
            DoInit();
        }
        else
        {
            // Hides the picture, bubble, text and all mode areas during the wait; the mask is not
            // touched here.
            ClearAll();
            StartCoroutine(DelayInit(delay));
        }
    }

    void ClearAll()
    {
        m_texNPC.enabled = false;
        m_sprBubble.enabled = false;
        m_lbText.enabled = false;
        m_transClickArea.gameObject.SetActive(false);
        m_transDragAndDrop.gameObject.SetActive(false);
        m_transHighlight.gameObject.SetActive(false);
    }

    IEnumerator DelayInit(float delay)
    {
        yield return new WaitForSeconds(delay);

        DoInit();
    }

    void DoInit()
    {
        // Resets the prefab root to zero children before creating this step's own prefab, if it
        // has one.
        m_transPrefabRoot.SetChildCount(null, 0);

        if(!string.IsNullOrEmpty(m_tuCommand.m_data.m_prefab))
        {
            var prefab = Resources.Load(m_tuCommand.m_data.m_prefab) as GameObject;

            // A path that fails to load is skipped and the step continues without it.
            if(prefab != null)
            {
                prefab.CreatePrefab("prefab", m_transPrefabRoot);
            }
        }

        if(string.IsNullOrEmpty(m_tuCommand.m_data.m_picture))
        {
            m_texNPC.enabled = false;
        }
        else
        {
            // A name that starts with "npc" picks the NPC icon source; any other name picks the
            // maid icon source. Substring(0, 3) needs names of at least three characters.
            m_texNPC.enabled = true;

            // Judge where the texture from
            if(m_tuCommand.m_data.m_picture.Substring(0, 3) == "npc")
            {
                UINPCIcon512.SetTexture(m_texNPC, m_tuCommand.m_data.m_picture);
            }
            else
            {
                UIMaidIcon512.SetTexture(m_texNPC, m_tuCommand.m_data.m_picture);
            }

            // Set position, rotation, scale
            m_transTexPivot.localPosition = m_tuCommand.m_data.m_picturePos;
            // The rotation is given as Euler angles in degrees.
            m_transTexPivot.localRotation = Quaternion.Euler(m_tuCommand.m_data.m_pictureRot);
            m_texNPC.cachedTransform.localScale = m_tuCommand.m_data.m_pictureScl;
        }

        string text = Localization.instance.Get(m_tuCommand.m_data.m_text);
        
        // With empty localized text the bubble and label stay hidden and input is never blocked.
        if(string.IsNullOrEmpty(text))
        {
            m_sprBubble.enabled = false;
            m_lbText.enabled = false;
        }
        else
        {
            // Input stays blocked until m_animBubble finishes and calls OpenInput, so the step
            // cannot be clicked away before its bubble has played.
            MenuCommonTutorial.ins.BlockInput();

            m_sprBubble.enabled = true;

            if(!string.IsNullOrEmpty(m_tuCommand.m_data.m_bubble))
            {
                m_sprBubble.spriteName = m_tuCommand.m_data.m_bubble;
            }
            else
            {
                // Default bubble sprite when the step data names none.
                m_sprBubble.spriteName = "frame_bubble_left2";
            }

            m_transBubble.localPosition = m_tuCommand.m_data.m_bubblePos;
            m_transBubble.localRotation = Quaternion.Euler(m_tuCommand.m_data.m_bubbleRot);
            m_sprBubble.cachedTransform.localScale = m_tuCommand.m_data.m_bubbleScl;

            m_lbText.enabled = true;
            m_lbText.text = text;
            m_lbText.cachedTransform.localScale = m_tuCommand.m_data.m_textScl;
            // m_textLength sets the label's wrap width.
            m_lbText.lineWidth = m_tuCommand.m_data.m_textLength;

            m_animBubble.Play(MenuCommonTutorial.ins.OpenInput);
        }

        // Judge type
        switch(m_tuCommand.m_data.m_type)
        {
            // ClickScreen shows no area and no mask; OnScreenClicked finishes the step.
            case E_TutorialType.ClickScreen:
                m_transClickArea.gameObject.SetActive(false);
                m_transDragAndDrop.gameObject.SetActive(false);
                m_transHighlight.gameObject.SetActive(false);
                m_texMask.enabled = false;
                break;
            case E_TutorialType.ClickArea:
                m_transClickArea.gameObject.SetActive(true);
                m_transDragAndDrop.gameObject.SetActive(false);
                m_transHighlight.gameObject.SetActive(false);

                m_transClickArea.localPosition = m_tuCommand.m_data.m_clickAreaPos;
                m_transFingerCollider.localScale = m_tuCommand.m_data.m_clickAreaScl;
                m_texMask.enabled = true;
                SetMaskUV(m_tuCommand.m_data.m_clickAreaPos, m_tuCommand.m_data.m_clickAreaScl);
                // Fades the mask's alpha to 0.588 over 0.3 s.
                TweenAlpha.Begin(m_texMask.cachedGameObject, 0.3f, 0.588f);
                break;
            case E_TutorialType.DragAndDrop:
                m_transClickArea.gameObject.SetActive(false);
                m_transDragAndDrop.gameObject.SetActive(true);
                m_transHighlight.gameObject.SetActive(false);

                m_transDragCollider.localPosition = m_tuCommand.m_data.m_clickAreaPos;
                m_transDragCollider.localScale = m_tuCommand.m_data.m_clickAreaScl;
                
                m_transDropCollider.localPosition = m_tuCommand.m_data.m_dropAreaPos;
                m_transDropCollider.localScale = m_tuCommand.m_data.m_dropAreaScl;

                // Overwrites keyframes 0 and 3 of the first animation so the finger moves from the
                // drag area to the drop area. The animation must have at least four frames.
                m_animDragDrop.m_animDatas[0].m_frames[0].m_position = m_tuCommand.m_data.m_clickAreaPos;
                m_animDragDrop.m_animDatas[0].m_frames[3].m_position = m_tuCommand.m_data.m_dropAreaPos;

                // Stopped first so the looping PlayAnim starts again from the start with the new
                // keyframes.
                m_animDragDrop.Stop();
                PlayAnim(m_animDragDrop);

                // Places the arrow midway between m_reservedV3a and m_reservedV3b and points its
                // up axis from b to a. Its y scale is their distance and its x scale is fixed at
                // 59. Example: a (0,100,0) and b (0,0,0) give position (0,50,0), up along +y and
                // scale (59,100,1).
                m_sprDragArrow.cachedTransform.localPosition = (m_tuCommand.m_data.m_reservedV3a + m_tuCommand.m_data.m_reservedV3b) / 2.0f;
                m_sprDragArrow.cachedTransform.localRotation = Quaternion.LookRotation(Vector3.forward, m_tuCommand.m_data.m_reservedV3a - m_tuCommand.m_data.m_reservedV3b);
                m_sprDragArrow.cachedTransform.localScale = new Vector3(59, (m_tuCommand.m_data.m_reservedV3a - m_tuCommand.m_data.m_reservedV3b).magnitude, 1);
                // Drag-and-drop steps show no mask.
                m_texMask.enabled = false;
                break;
            case E_TutorialType.Highlight:
                m_transClickArea.gameObject.SetActive(false);
                m_transDragAndDrop.gameObject.SetActive(false);
                m_transHighlight.gameObject.SetActive(true);
                m_animHighlight.Stop();
                PlayAnim(m_animHighlight);
                // Frame 1 uses the click-area fields and frame 2 the drop-area fields; the mask
                // then covers both areas.
                m_sprFrame1.cachedTransform.localPosition = m_tuCommand.m_data.m_clickAreaPos;
                m_sprFrame1.cachedTransform.localScale = m_tuCommand.m_data.m_clickAreaScl;
                m_sprFrame2.cachedTransform.localPosition = m_tuCommand.m_data.m_dropAreaPos;
                m_sprFrame2.cachedTransform.localScale = m_tuCommand.m_data.m_dropAreaScl;
                m_texMask.enabled = true;
                SetMaskUV(m_tuCommand.m_data.m_clickAreaPos, m_tuCommand.m_data.m_clickAreaScl, m_tuCommand.m_data.m_dropAreaPos, m_tuCommand.m_data.m_dropAreaScl);
                TweenAlpha.Begin(m_texMask.cachedGameObject, 0.3f, 0.588f);
                break;
        }
    }

    /// <summary>
    /// Maps an area on a 960x640 layout to a uvRect: width 480/scl.x, height 320/scl.y, offset by
    /// the position. Example: pos (0,0) and scl (480,320) give (0,0,1,1). Halving the scale to
    /// (240,160) gives (-0.5,-0.5,2,2). Moving to pos (480,0) with scl (480,320) gives x = -0.5.
    /// </summary>
    private Rect CalcMaskUV(Vector3 pos, Vector3 scl)
    {
        float width = 480f / scl.x;
        float height = 320f / scl.y;
        float x = -width * (pos.x / 960f + 0.5f) + 0.5f;
        float y = -height * (pos.y / 640f + 0.5f) + 0.5f;

        return new Rect(x, y, width, height);
    }

    private bool CheckUVValidation(Rect rect)
    {
        // True when the rect overlaps the 0..1 range on both axes, touching included: xMin <= 1
        // and xMax >= 0, and the same for y.
        return rect.xMin <= 1 && rect.xMin >= -rect.width && rect.yMin <= 1 && rect.yMin >= -rect.height;
    }

    private void SetMaskUV(Vector3 pos, Vector3 scl)
    {
        m_texMask.uvRect = CalcMaskUV(pos, scl);
    }

    /// <summary>
    /// If only one area's rect is valid, that one is used. If neither is, the uvRect becomes zero.
    /// If both are, the areas are merged into one.
    /// </summary>
    private void SetMaskUV(Vector3 pos1, Vector3 scl1, Vector3 pos2, Vector3 scl2)
    {
        Rect rect1 = CalcMaskUV(pos1, scl1);
        bool f1 = CheckUVValidation(rect1);

        Rect rect2 = CalcMaskUV(pos2, scl2);
        bool f2 = CheckUVValidation(rect2);

        if(f1 && !f2)
        {
            m_texMask.uvRect = rect1;
        }
        else if(!f1 && f2)
        {
            m_texMask.uvRect = rect2;
        }
        else if(!f1 && !f2)
        {
            m_texMask.uvRect = new Rect(0, 0, 0, 0);
        }
        else
        {
            // Both valid: the mask is recomputed for one area centred midway between them and
            // sized to span both. Example: pos (-100,0) and (100,0), each scaled (100,100), give
            // centre (0,0) and scale (300,100).
            rect1 = new Rect(pos1.x - scl1.x * 0.5f, pos1.y + scl1.y * 0.5f, scl1.x, scl1.y);
            rect2 = new Rect(pos2.x - scl2.x * 0.5f, pos2.y + scl2.y * 0.5f, scl2.x, scl2.y);

            SetMaskUV(new Vector3((pos1.x + pos2.x) / 2.0f, (pos1.y + pos2.y) / 2.0f), 
                new Vector3(Mathf.Max(rect1.xMax, rect2.xMax) - Mathf.Min(rect1.xMin, rect2.xMin), Mathf.Max(rect1.yMax, rect2.yMax) - Mathf.Min(rect1.yMin, rect2.yMin)));
        }
    }
    
    /// <summary>
    /// On screen clicked
    /// </summary>
    /// <param name="go">Object</param>
    private void OnScreenClicked(GameObject go)
    {
        // Highlight steps also end on a screen click.
        if(E_TutorialType.ClickScreen == m_tuCommand.m_data.m_type || E_TutorialType.Highlight == m_tuCommand.m_data.m_type)
        {
            DoFinalize();
        }
    }

    /// <summary>
    /// On area clicked
    /// </summary>
    /// <param name="go">Object</param>
    private void OnAreaClicked(GameObject go)
    {
        // Only ClickArea steps end on an area click.
        if(E_TutorialType.ClickArea == m_tuCommand.m_data.m_type)
        {
            DoFinalize();
        }
    }

    private void PlayAnim(UIAnimController anim)
    {
        // Loops without end by replaying itself from its own completion callback; it stops only
        // when Stop is called on the controller.
        anim.Play(delegate() {
            PlayAnim(anim);
        });
    }

    private void OnDADPressed(bool isPressed)
    {
        // Press-down is always forwarded to m_onPressed.
        if(isPressed)
        {
            if(m_onPressed != null)
            {
                m_onPressed(isPressed);
            }
        }
        else
        {
            // On release, the last NGUI raycast hit decides the outcome. If the hit object or an
            // ancestor has UITutorialDropTarget, the step ends and onPressed(false) is not called.
            Collider coll = UICamera.lastHit.collider;

            UITutorialDropTarget tutorialDT = (null != coll) ? NGUITools.FindInParents<UITutorialDropTarget>(coll.gameObject) : null;

            if(null != tutorialDT)
            {
                DoFinalize();
            }
            else
            {
                if(m_onPressed != null)
                {
                    m_onPressed(isPressed);
                }
            }
        }
    }

    private void OnDADDragged()
    {
        if(m_onDragged != null)
        {
            m_onDragged();
        }
    }

    private void DoFinalize()
    {
        // If you need to hook something when the prefab is closed, do it here
        if(m_onFinished != null)
        {
            // Cleared before the call, so a second click, or a call from inside onFinished, cannot
            // fire it again.
            Action onFinished = m_onFinished;
            m_onFinished = null;
            onFinished();
        }
    }
}

/// <summary>
/// Marker component: a drag ends the step only when released over an object that carries it or sits
/// under one that does.
/// </summary>
public class UITutorialDropTarget : MonoBehaviour
{
}
