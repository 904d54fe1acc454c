/*
 * View model for one research tree node, bound through UnityWeld and created by its nested Zenject
 * factory. Setting ResearchItem derives the state, cost and parent types from the item and raises
 * change events for the bound properties. Pressing the node passes this model on the info signal,
 * then switches the base view to ResearchInfo.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	using System.Collections.Generic;
	using System;
	using RSG;
	using Ixnovio.Api.Poco;
	using Ixnovio.Communication.Protobuf;
    using Ixnovio.Mobile.Bridge;
    using Ixnovio.Mobile.UI;
	using UnityEngine;
	using UnityWeld.Binding;
	using Zenject;

	[Binding]
	public class ResearchNodeViewModel : ViewModel
	{
		public enum ResearchStateEnum
		{
			Unresearched,
			Researching,
			Researched
		}

		private IUniversityProvider _universityProvider;
		private BaseViewStateSignal _baseViewStateSignal;
		private UpdateResearchInfoSignal _updateResearchInfoSignal;

		private ResearchItem _researchItem;
		private ResearchStateEnum _researchState;
		private int _cost;

		[Inject]
		public ResearchNodeViewModel(
			IUniversityProvider universityProvider,
			BaseViewStateSignal baseViewStateSignal,
			UpdateResearchInfoSignal updateResearchInfoSignal)
		{
			this.ParentNodeEnums = new List<ResearchTypeEnum>();
			this._universityProvider = universityProvider;
			this._baseViewStateSignal = baseViewStateSignal;
			this._updateResearchInfoSignal = updateResearchInfoSignal;
		}

		public ResearchItem ResearchItem
		{
			get
			{
				// An empty item is created on first read, so the derived getters always have an
				// item to read.
				return this._researchItem ?? (this._researchItem = new ResearchItem());
			}
			set
			{
				this._researchItem = value;
				// NodeResearchTypeEnum has no setter of its own, so it is announced here;
				// UpdateProperties raises the rest through their setters.
				this.OnPropertyChanged(nameof(this.NodeResearchTypeEnum));
				this.UpdateProperties();
			}
		}

		[Binding]
		public ResearchTypeEnum NodeResearchTypeEnum
		{
			get
			{
				return this.ResearchItem.ItemType;
			}
		}

		[Binding]
		public ResearchStateEnum ResearchState
		{
			get
			{
				return this._researchState;
			}
			set
			{
				this._researchState = value;
				this.OnPropertyChanged(nameof(this.ResearchState));
				// IsUnresearched depends on this value, so it is announced with it.
				this.OnPropertyChanged(nameof(this.IsUnresearched));
			}
		}

		[Binding]
		public bool IsUnresearched
		{
			get
			{
				return this.ResearchState == ResearchStateEnum.Unresearched;
			}
		}

		[Binding]
		public int Cost
		{
			get
			{
				return this._cost;
			}
			set
			{
				this._cost = value;
				this.OnPropertyChanged(nameof(this.Cost));
			}
		}

		/// <summary>
		/// Replaced by the item's ParentTypes list whenever ResearchItem is set; the connection
		/// generator checks parent node types against it.
		/// </summary>
		public List<ResearchTypeEnum> ParentNodeEnums { get; set; }

		public int ParentPositionTotal { get; set; }

		public float ParentPositionAvg
		{
			get
			{
				// A total of 0 returns 0 without dividing; otherwise, for example, a total of 6
				// with 3 parent types gives 2.
				if (this.ParentPositionTotal != 0)
				{
					return (float)this.ParentPositionTotal / this.ParentNodeEnums.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		[Binding]
		public void OnResearchNodePressed()
		{
			// The info signal fires first, so this model is passed on before the view switches to
			// ResearchInfo.
			this._updateResearchInfoSignal.Fire(this);
			this._baseViewStateSignal.Fire(BaseViewState.ResearchInfo);
		}

		private void UpdateResearchState()
		{
			var availableAt = this.ResearchItem.AvailableAt;
			// An unset AvailableAt means research never started; otherwise DoneResearching chooses
			// between Researched and Researching.
			if (availableAt.Equals(default(DateTime)))
			{
				this.ResearchState = ResearchStateEnum.Unresearched;
			}
			else if (this.ResearchItem.DoneResearching)
			{
				this.ResearchState = ResearchStateEnum.Researched;
			}
			else
			{
				this.ResearchState = ResearchStateEnum.Researching;
			}
		}

		private void UpdateProperties()
		{
			this.UpdateResearchState();
			this.Cost = this.ResearchItem.ResearchCost.ResourceValue;
			this.ParentNodeEnums = this.ResearchItem.ParentTypes;
		}

		public class Factory : Factory<ResearchNodeViewModel> { }
	}
}
