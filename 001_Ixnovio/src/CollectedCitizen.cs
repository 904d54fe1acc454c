/*
 * Loads the "Citizen" model from the models asset bundle, parents it under this object and plays
 * its "Discovered" animation flag from claim events. The town hall's start event sets the flag
 * true and the collection's end event sets it false. Both view models must be injected before the
 * load completes, because the event hookup reads them.
 */
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Modules.Baseview;
using UnityEngine;
using Zenject;

public class CollectedCitizen : MonoBehaviour
{
	private CitizenCollectionViewModel _citizenCollectionViewModel;
	private TownHallViewModel _townHallViewModel;
	private Animator _citizenAnimator;

	public CollectedCitizen()
	{
	}

	[Inject]
	private void Inject(CitizenCollectionViewModel citizenCollectionViewModel, TownHallViewModel townHallViewModel)
	{
		_citizenCollectionViewModel = citizenCollectionViewModel;
		_townHallViewModel = townHallViewModel;
	}

	private void Awake()
	{
		SetModel();
	}

	private void SetModel()
	{
		AssetBundleProvider.Models().
			Then(assetBundle =>
			{
				return assetBundle.FetchAsset<GameObject>("Citizen");
			})
			.Done(go =>
			{
				// Instantiating with this transform as parent, then zeroing local rotation and
				// position, puts the model exactly at this object's origin.
				var citizenModel = Instantiate(go, transform);
				citizenModel.transform.localRotation = Quaternion.identity;
				citizenModel.transform.localPosition = Vector3.zero;

				// GetComponentsInChildren includes the root's own Transform, so every object in
				// the model, root included, gets this object's layer.
				var allCitizenTransforms = citizenModel.GetComponentsInChildren<Transform>();
				foreach (var i in allCitizenTransforms)
				{
					i.gameObject.layer = gameObject.layer;
				}

				if (citizenModel.layer != gameObject.layer)
				{
					citizenModel.layer = gameObject.layer;
					Debug.Log("NECESSARY! NECESSARY! NECESSARY! NECESSARY! NECESSARY! \nNECESSARY! NECESSARY! NECESSARY! NECESSARY!");
				}
				
				_citizenAnimator = citizenModel.GetComponent<Animator>();

				BindAnimationsToEvents();
				
			}, ex =>
			{
				Log.Exception(ex.Message, "CitizenCollected.SetModel");
			});
	}

	private void BindAnimationsToEvents()
	{
		_townHallViewModel.ClaimCitizenStartEvent += () => { _citizenAnimator.SetBool("Discovered", true); };
		_citizenCollectionViewModel.ClaimCitizenEndEvent += () => { _citizenAnimator.SetBool("Discovered", false); };
	}
}
