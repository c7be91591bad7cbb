/*
 * Each frame, takes this object's position in Lemmy's local space. While its squared distance
 * stays within the band, it counts sign changes of the local X coordinate and awards after eight.
 * Leaving the band resets the count.
 */
using UnityEngine;

public class AchievementCheckerOrbitingKamikaze : AchievementChecker {
    /// <summary>
    /// Static, so one award stops Update work for every instance.
    /// </summary>
    private static bool IsAllreadyAwarded = false;

    public float MinSqrDistance = 10;

    public float MaxSqrDistance = 180;

    private int _localXSignFlips;
    private float _lastXSign;
    private float _sqrDist;
    private Vector3 _dirToLemmy;

    private void Update()
    {
        if (IsAllreadyAwarded)
        {

            return;
        }

        // InverseTransformPoint includes Lemmy's rotation and scale, so distances are in Lemmy's
        // local units; the defaults 10 and 180 are about 3.2 and 13.4 units.
        _dirToLemmy = Lemmy.Instance.transform.InverseTransformPoint(transform.position);
        _sqrDist = _dirToLemmy.sqrMagnitude;

        // are we close enough?
        if (_sqrDist >= MinSqrDistance && _sqrDist <= MaxSqrDistance) {
            // track the number of transitions of the relative X axis
            float currentXSign = Mathf.Sign(_dirToLemmy.x);
            // _lastXSign starts at 0 and Mathf.Sign returns only 1 or -1, so the first frame
            // inside the band counts as a flip; eight flips mean entering plus seven crossings.
            if (currentXSign != _lastXSign) {
                _lastXSign = currentXSign;
                ++_localXSignFlips;

                if (_localXSignFlips >= 8)
                {
                    AchievementReference.AwardAchievement();
                    IsAllreadyAwarded = true;
                }
            }
        }
        else {
            _localXSignFlips = 0;
            _lastXSign = 0;
        }
    }

}
