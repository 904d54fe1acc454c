/*
 * Shows the purchase price on a map parcel and reacts to parcel selection. Every instance
 * subscribes to the shared selection signal, so each selection reaches all of them. The chosen
 * instance marks itself selected and plays a scale pulse, and the others clear their selection.
 * Visibility is held back until the first Update.
 */
using System.ComponentModel;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
  [Binding]
  public class ParcelPriceViewModel : MonoBehaviour, INotifyPropertyChanged
  {
    private bool _canShow = false;
    private bool _isShowing = false;

    private int _parcelPrice = 100;

    private SelectNodeSignal _selectNodeSignal;

    private ICountLerpController _countLerpController;

    [Binding]
    public bool IsShowing
    {
      // Both flags must be true, so a value set before the first Update is kept in _isShowing but
      // reads false until then.
      get { return _isShowing && _canShow; }
      set
      {
        _isShowing = value;
        OnPropertyChanged("IsShowing");
      }
    }

    [Binding]
    public int ParcelPrice
    {
      get { return _parcelPrice; }
      set
      {
        _parcelPrice = value;
        OnPropertyChanged("ParcelPrice");

        // Keeps IsFree in step with the price: setting 0 makes it true, and any other value makes
        // it false.
        IsFree = ParcelPrice == 0;
      }
    }

    private bool _isSelected;

    [Binding]
    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        _isSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }

    private bool _isFree;

    [Binding]
    public bool IsFree
    {
      get { return _isFree; }
      set
      {
        _isFree = value;
        OnPropertyChanged("IsFree");
      }
    }

    MapCamera _mapCamera;

    [Inject]
    public void Inject(SelectNodeSignal selectNodeSignal,
      ICountLerpController countLerpController)
    {
      _countLerpController = countLerpController;
      _selectNodeSignal = selectNodeSignal;
      _selectNodeSignal += SetSelectedNode;
    }

    [Inject]
    public void Inject(MapCamera mapCamera)
    {
      _mapCamera = mapCamera;
    }

    void Update()
    {
      if (!_canShow)
      {
        _canShow = true;
        // Re-assigns the stored value only to raise IsShowing again, now that the getter can
        // return true.
        IsShowing = _isShowing;
      }
    }

    void SetSelectedNode(ParcelPriceViewModel viewModel)
    {
      if (viewModel == this)
      {
        IsSelected = true;

        ClickGrow();
      }
      else
      {
        IsSelected = false;
      }
    }

    void ClickGrow()
    {
      // Each value the controller reports is applied as the same scale on all three axes.
      _countLerpController.CountTo(val =>
        {
          gameObject.transform.localScale = 
            new Vector3((float)val, (float)val, (float)val);
        },8.6m,7.6m, .2f);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public class Factory : Zenject.Factory<ParcelPriceViewModel> { }

    protected void OnPropertyChanged(string propertyName)
    {
      // Copied to a local so a handler removed after the null check cannot be invoked as null.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
