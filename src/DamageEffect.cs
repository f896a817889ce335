/*
 * Shows a damage number: ShowObject hides the label, StartDamageEffect picks an offset table, sets
 * the value and plays "damageShow", and DamageAnimationEnd hides the effect and hands it back
 * through the base class.
 */
using UnityEngine;

public class DamageEffect : EffectObject {

    public UINumberLabel damageLabel = null;

    /// <summary>
    /// The label gets this array as its offsets when the hit is on an enemy; its ten entries equal
    /// playerOffset.
    /// </summary>
    public Vector2[] enemyOffset = new Vector2[10] {
        new Vector2(0f, 0.75f),
        new Vector2(0.21875f, 0.75f),
        new Vector2(0.4375f, 0.75f),
        new Vector2(0.65625f, 0.75f),
        new Vector2(0f, 0.5f),
        new Vector2(0.21875f, 0.5f),
        new Vector2(0.4375f, 0.5f),
        new Vector2(0.65625f, 0.5f),
        new Vector2(0f, 0.25f),
        new Vector2(0.21875f, 0.25f)
    };

    public Vector2[] playerOffset = new Vector2[10] {
        new Vector2(0f, 0.75f),
        new Vector2(0.21875f, 0.75f),
        new Vector2(0.4375f, 0.75f),
        new Vector2(0.65625f, 0.75f),
        new Vector2(0f, 0.5f),
        new Vector2(0.21875f, 0.5f),
        new Vector2(0.4375f, 0.5f),
        new Vector2(0.65625f, 0.5f),
        new Vector2(0f, 0.25f),
        new Vector2(0.21875f, 0.25f)
    };

    public override void ShowObject(endEventListner eventTrigger= null) {
        base.ShowObject(eventTrigger);
        // The label starts fully transparent after every show.
        damageLabel.SetAlpha(0f);
    }

    public void StartDamageEffect(int damage, bool isEnemy = false) {
        damageLabel.offsets = isEnemy ? enemyOffset : playerOffset;
        damageLabel.SetValue(damage);
        animation.Play("damageShow");
    }

    public override void HideObject() {
        // A repeated hide returns here, so alpha is not touched after the object was handed back.
        if (!m_isShow) return;
        damageLabel.SetAlpha(0f);
        base.HideObject();
    }

    public void DamageAnimationEnd() {
        HideObject();
    }
}
