/*
 * Item effect that, once placed by either ShowItem overload, starts three timers at the same
 * moment: the sound, particles and spine animation come at 0.3s, one area hit at 0.5s, and hiding
 * at 1.5s.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FireBallItemObject : ItemObject
{
    public ParticleSystem particleObj;
    public SkeletonAnimation spineAnimation;

    public override void ShowItem(Vector3 position)
    {
        base.ShowItem(position);

        spineAnimation.enabled = true;
        
        StartCoroutine(delayAnimation(0.3f));
        StartCoroutine(delayDamage(0.5f));
        StartCoroutine(delayHide(1.5f));
    }

    public override void ShowItem(TObject target, Vector3 position)
    {
        base.ShowItem(target, position);
        
        spineAnimation.enabled = true;

        StartCoroutine(delayAnimation(0.3f));
        StartCoroutine(delayDamage(0.5f));
        StartCoroutine(delayHide(1.5f));
    }

    IEnumerator delayAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_fireball_2.ToString(), false);
        particleObj.Play();
        spineAnimation.state.SetAnimation(0, "animation", false);
    }

    public override void Attack()
    {
        List<TObject> attackTargets = ObjectManager.Instance.GetAreaInUnit(targetType, range, m_targetPosition.x);

        for (int i = 0; i < attackTargets.Count; i++)
        {
            // Damage grows by 13 per player level, capped at level 30. For example, damage 100 at
            // level 40 gives 100 + 13 * 30 = 490. Each unit ObjectManager returns for this camp,
            // range and target x is hit once.
            attackTargets[i].OnDamage(Mathf.RoundToInt(damage + 13 * Mathf.Min(User.myInfo.level, 30)), isPowful);
        }
    }

    public override void HideItem()
    {
        base.HideItem();

        // The next ShowItem turns the spine component back on. The particles are stopped and
        // cleared so a reused object starts without leftover effects.
        spineAnimation.enabled = false;

        particleObj.Stop();
        particleObj.Clear();
        particleObj.IsAlive();
    }
}
