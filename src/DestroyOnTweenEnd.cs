/*
 * Gives a public, parameterless method that destroys the object this component sits on.
 */
using UnityEngine;
public class DestroyOnTweenEnd : MonoBehaviour {
    public void Destroy() {
        Destroy(this.gameObject);
    }
}
