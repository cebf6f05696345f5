/*
 * Plays a particle burst whose emission rate scales with a 0 to 1 size, and groups such animations
 * into rows.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class DiamondsAnimation : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected int maxEmissionRate;

    #endregion

    #region Public methods

    public void Show(float size)
    {
        // Adding 0.5 before the int cast rounds to nearest for non-negative values:
        // maxEmissionRate 10 and size 0.34 give 3.9, so 3.
        var realSize = (int)(maxEmissionRate * size + 0.5f);
        // The extra 1 keeps some emission even when size is 0; in the example above the rate
        // becomes 4.
        particleSystem.emissionRate = realSize + 1;
        particleSystem.Play(true);
    }

    #endregion
}

[System.Serializable]
public class DiamondsAnimationsRow
{
    #region Public fields

    public DiamondsAnimation[] cardsAnimations;

    #endregion
}
