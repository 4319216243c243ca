/*
 * When pressed down, swaps the current pair with the reserve, but only while the scene allows
 * control.
 */
using UnityEngine;

public class ABLReserveArea : MonoBehaviour {
    public ABLSceneGame scene;

    public void OnPress(bool isDown) {
        if (scene.IsControllable && isDown) {
            scene.SwitchWithReserve();
        }
    }
}
