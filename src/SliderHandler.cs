/*
 * Builds the point markers of a UI slider and manages their colors. Start lays out one point image
 * per whole step under pointsParent and gives all of them the start color. A middle slider is also
 * reset to 0 and, through a value-changed listener tied to enable and disable, has its fill
 * stretched from the center to the handle on either side. The color methods can be called later,
 * for example from a panel, to mark the points as not having enough points.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderHandler : MonoBehaviour
{
    [SerializeField] private RectTransform pointImagePref;

    [SerializeField] private RectTransform pointsParent;

    [SerializeField] private bool isMiddleSlider;

    [SerializeField] private Color startColor;

    [SerializeField] private Color notEnoughPointsColor;

    private Slider _slider;
    private readonly float _startValue = 0f;

    private readonly float _centerAnchorX = 0.5f;

    private void OnEnable()
    {
        _slider = GetComponent<Slider>();

        // Only middle sliders need the listener. OnEnable runs before Start, so _slider is already
        // set when PrepareSlider uses it.
        if (isMiddleSlider)
        {
            if (_slider)
                _slider.onValueChanged.AddListener(UpdateSlider);
        }
    }

    private void Start()
    {
        PrepareSlider();
        // Coloring after placement ensures that the freshly spawned points also get the start
        // color.
        SetPointColorToStartColor();
    }

    /// <summary>
    /// The listener is added on every enable and removed on every disable.
    /// </summary>
    private void OnDisable()
    {
        if (_slider)
            _slider.onValueChanged.RemoveListener(UpdateSlider);
    }


    public void SetPointColorToNotEnoughPointsColor()
    {
        // Recolors every Image under pointsParent, including inactive ones and any Image on
        // pointsParent itself.
        var components = pointsParent.transform.GetComponentsInChildren(typeof(Image), true);
        foreach (var c in components)
        {
            ((Image)c).color = notEnoughPointsColor;
        }
    }

    public void SetPointColorToStartColor()
    {
        var components = pointsParent.transform.GetComponentsInChildren(typeof(Image), true);
        foreach (var c in components)
        {
            ((Image)c).color = startColor;
        }
    }
    
    /// <summary>
    /// resets the slider and places a image at the corresponding point
    /// </summary>
    private void PrepareSlider()
    {
        if (!isMiddleSlider)
        {
            PlacePointsOnSlider();
        }
        
        if (isMiddleSlider)
        {
            _slider.value = _startValue;
            PlacePointsOnMiddleSlider();
            UpdateSlider(_startValue);
        }
    }

    /// <summary>
    /// places the provided point image on every increment of the slider
    /// </summary>
    private void PlacePointsOnSlider()
    {
        // The step count is the sum of both limits' magnitudes: min -2 and max 3 give 5, so six
        // points land at 0, 1/5 and so on up to 5/5 of the parent width.
        int positionIncrement =
            (int) (Math.Abs(_slider.maxValue) + Math.Abs(_slider.minValue));
        
        RectTransform currentPoint = Instantiate(pointImagePref, pointsParent);
        currentPoint.localPosition = new Vector3(0, 0, 0);
        
        for (int i = 1; i <= positionIncrement; i++)
        {
            currentPoint = Instantiate(pointImagePref, pointsParent);
            currentPoint.localPosition = new Vector3(i * (pointsParent.rect.width / positionIncrement), 0, 0);
        }
    }

    private void PlacePointsOnMiddleSlider()
    {
        int positionIncrement =
            (int) (Math.Abs(_slider.maxValue) + Math.Abs(_slider.minValue));

        // Together the two loops cover steps 0 to positionIncrement; with min -3 and max 3 that
        // gives seven points, the fourth one at the center.
        for (int i = 0; i < Math.Abs(_slider.minValue); i++)
        {
            var currentPoint =  Instantiate(pointImagePref, pointsParent);
            currentPoint.localPosition = new Vector3(i * (pointsParent.rect.width / positionIncrement), 0, 0);
        }

        for (int i = (int)Math.Abs(_slider.minValue); i <= positionIncrement; i++)
        {
            var currentPoint = Instantiate(pointImagePref, pointsParent);
            currentPoint.localPosition = new Vector3(i * (pointsParent.rect.width / positionIncrement), 0, 0);
        }
    }

    /// <summary>
    /// updates the fills when the handle is to the right or left
    /// </summary>
    /// <param name="value"></param>
    private void UpdateSlider(float value)
    {
        // The fill spans from the handle to the center: a handle anchor of 0.2 gives 0.2 to 0.5,
        // and one of 0.8 gives 0.5 to 0.8. The value argument is not read.
        _slider.fillRect.anchorMin = new Vector2(Mathf.Clamp(_slider.handleRect.anchorMin.x, 0, _centerAnchorX),
            0);
        _slider.fillRect.anchorMax = new Vector2(
            Mathf.Clamp(_slider.handleRect.anchorMin.x, _centerAnchorX, 1),
            1);
    }
}
