/*
 * Displays one heart. The fill sprite shows any fraction, while a separate full sprite is shown
 * only when the fraction is at least 1.
 */
using UnityEngine;

public class SimpleHealthHUDHeart : MonoBehaviour 
{
    [SerializeField]
	private UISprite _fillableHeart;

    [SerializeField]
    private UISprite _fullHeart;
    
    public void SetFraction(float fraction)
    {
        _fullHeart.gameObject.SetActive(fraction >= 1);
        _fillableHeart.fillAmount = fraction;
    }
    
    public void ResetToFull()
    {
        _fillableHeart.fillAmount = 1;
        _fullHeart.gameObject.SetActive(true);
    }
}
