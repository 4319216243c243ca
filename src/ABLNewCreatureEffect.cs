/*
 * Shows a pooled notification sprite that fades from fully transparent to opaque black and grows
 * with an overshoot, then sends itself back to the pool. Create places it 32 units above the given
 * point, starts it transparent at 0.2 scale and schedules StartEffect one second later;
 * StartEffect runs the tweens and schedules ReturnToPool 1.35 seconds after that.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ABLNewCreatureEffect : MonoBehaviour {
    public tk2dSprite sprite;

    public void StartEffect() {
        // Finishing any tween still running on the transform stops a reused instance from carrying
        // over an earlier scale tween.
        HOTween.Complete(transform);
        HOTween.To(sprite, 0.25f, new TweenParms().
                   NewProp("color", new Color(0,  0, 0, 1.0f)));
        HOTween.To(transform, 0.5f, new TweenParms().
                   NewProp("localScale", new Vector3(0.6f, 0.6f, 1.0f)).
                   Ease(EaseType.EaseOutBack));
        Invoke("ReturnToPool", 1.35f);
    }

    private void ReturnToPool() {
        ObjectPoolManager.Pool.PoolObject(gameObject);
    }

    public static ABLNewCreatureEffect Create(Transform parent, float x, float y) {
        var effect = ObjectPoolManager.Pool.GetObjectForType("NewCreatureNotification", true).GetComponent<ABLNewCreatureEffect>();
        effect.transform.parent = parent;
        effect.transform.localPosition = new Vector3(x + 0,
                                                     y + 32,
                                                     -10.0f);
        effect.sprite.color = new Color(0, 0, 0, 0);
        effect.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        effect.Invoke("StartEffect", 1);
        return effect;
    }
}
