/*
 * Holds serialized references for a credits screen: a source file asset, a grid, a heading
 * template and a credit entry widget.
 */
using ElvaRen.FFWD.Widgets;
using System;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
    public class CreditsController : MonoBehaviour {

        [SerializeField] private UnityEngine.Object _creditsFile;

        [SerializeField] private UIGrid _creditsGrid;
        [SerializeField] private GameObject _headingObject;
        [SerializeField] private CreditWidget _creditWidget;
	}
}
