/*
 * Base for scene objects that can be used up and later restored. Start records the main rect's
 * local position, rotation and scale and sets isActive. Activate disables the child 2D colliders
 * and clears isActive, and ResetObject tweens the transform back to the recorded values and
 * re-enables the colliders and isActive. Subclasses such as PortalObject react to isActive.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public abstract class WorldObject : MonoBehaviour
{
    public Type type;

    [Header("Объекты")]
    public RectTransform mainRect;
    public Image image;

    [Header("Состояние")]
    public BoolReactiveProperty isActive;

    private Vector3 startPos;
    private Vector3 startRot;
    private Vector3 startScale;

    /// <summary>
    /// Start runs after the first OnEnable, so subscriptions that a subclass sets up there see
    /// isActive become true here.
    /// </summary>
    private void Start()
    {
        isActive.Value = true;

        startPos = mainRect.localPosition;
        startRot = mainRect.localRotation.eulerAngles;
        startScale = mainRect.localScale;
    }

    public virtual void Activate()
    {
        // By default GetComponentsInChildren skips inactive objects, so colliders on inactive
        // children keep their state, both here and in ResetObject.
        Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = false;
        }

        isActive.Value = false;
    }

    public virtual void ResetObject()
    {
        // Position, rotation and scale all return over 1 second. isActive and the colliders that
        // Activate turned off come back at once, not after the tweens.
        float animaTime = 1f;

        mainRect.DOLocalMove(startPos, animaTime);
        mainRect.DOLocalRotate(startRot, animaTime);
        mainRect.DOScale(startScale, animaTime);

        Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }

        isActive.Value = true;
    }

    public virtual void DestroyObject()
    {
        Destroy(gameObject);
    }

    public enum Type
    {
        platform,
        collect,
        enemy,
        portal,
        hero
    }
}
