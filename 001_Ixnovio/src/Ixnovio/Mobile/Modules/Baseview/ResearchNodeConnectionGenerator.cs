/*
 * Draws connector lines between research nodes that sit in column containers under this transform.
 * Start waits 0.15 seconds and then runs two steps once, in order. The first collects each active
 * node's bound view model. The second adds a connector prefab from each node after the first
 * column to every active node in the column before it whose research type is in that node's
 * ParentNodeEnums. Connectors are kept as first siblings so they draw behind the nodes. Update and
 * OnEnable re-sort them, and OnEnable also refreshes their fill from parent and child state.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	using System.Collections.Generic;
	using Ixnovio.Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class ResearchNodeConnectionGenerator : MonoBehaviour
	{
		public GameObject NodeConnectionPrefab;
		private Camera _cam;

		/// <summary>
		/// Its reference height turns a vertical screen distance into canvas units when a
		/// connector's length is set.
		/// </summary>
		[SerializeField]
		private CanvasScaler _canvasScaler;

		/// <summary>
		/// Every connector made by GenerateConnections, in creation order; ReorderNodeConnections
		/// walks this list.
		/// </summary>
		public List<Transform> nodeConnections = new List<Transform>();
		/// <summary>
		/// Node object to view model, filled by PopulateDictionary; GenerateConnections looks up
		/// each active node in the previous column here.
		/// </summary>
		private Dictionary<GameObject, ResearchNodeViewModel> nodeDictionary = new Dictionary<GameObject, ResearchNodeViewModel>();

		private void Awake()
		{
			this._cam = Camera.main;
		}

		private void Start()
		{
			// The timer runs only until it fires and is then stopped, so collection and generation
			// happen once, 0.15 seconds after Start.
			RSG.PromiseTimer timer = new RSG.PromiseTimer();
			PromiseTimerRunner.Run(timer);
			timer.WaitFor(0.15f).Done(() =>
			{
				PromiseTimerRunner.Stop(timer);
				this.PopulateDictionary();
				this.GenerateConnections();
			});
		}

		private void OnEnable()
		{
			this.ReorderNodeConnections();
		}

		private void Update()
		{
			if (this.nodeConnections.Count > 0)
			{
				// The first listed connector is no longer first among its siblings, so all of them
				// are moved to the front again.
				if (this.nodeConnections[0].GetSiblingIndex() > 0)
				{
					this.ReorderNodeConnections();
				}
			}
		}

		private void ReorderNodeConnections()
		{
			// Each connector is moved to index 0 in list order, so the last listed ends up first,
			// and all connectors come before the columns.
			foreach (Transform connection in this.nodeConnections)
			{
				connection.SetAsFirstSibling();
				var fillController = connection.GetComponent<NodeConnectionFillController>();
				// Parent researched gives a full line if the child is researched too and a half
				// line otherwise; an unresearched parent gives an empty line.
				if (fillController.ParentNodeViewModel.ResearchState == ResearchNodeViewModel.ResearchStateEnum.Researched)
				{
					connection.transform.GetChild(0).GetComponent<Image>().fillAmount =
					connection.GetComponent<NodeConnectionFillController>().ChildNodeViewModel.ResearchState == ResearchNodeViewModel.ResearchStateEnum.Researched ? 1.0f : 0.5f;
				}
				else
				{
					connection.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
				}
			}
		}

		/// <summary>
		/// Direct children are columns (only those active themselves), and their children are nodes
		/// (only those active in the hierarchy); each view model is read from the node's UnityWeld
		/// Template. A second call would throw on Add for keys already present.
		/// </summary>
		private void PopulateDictionary()
		{
			foreach (Transform child in this.transform)
			{
				if (child.gameObject.activeSelf)
				{
					foreach (Transform childNode in child)
					{
						if (childNode.gameObject.activeInHierarchy)
						{
							this.nodeDictionary.Add(childNode.gameObject, childNode.GetComponent<UnityWeld.Binding.Template>().GetViewModel() as ResearchNodeViewModel);
						}
					}
				}
			}
		}

		private void GenerateConnections()
		{
			foreach (KeyValuePair<GameObject, ResearchNodeViewModel> node in this.nodeDictionary)
			{
				// The column's sibling index; column 0 has no earlier column, so its nodes get no
				// connectors.
				int nodeIndex = node.Key.transform.parent.GetSiblingIndex();
				if (nodeIndex > 0)
				{
					foreach (Transform parentNode in node.Key.transform.parent.parent.GetChild(nodeIndex - 1))
					{
						// Only nodes active in the hierarchy are looked up, matching the ones
						// that were collected; the dictionary lookup throws for any node that
						// was skipped when it was collected.
						if (parentNode.gameObject.activeInHierarchy && node.Value.ParentNodeEnums.Contains(this.nodeDictionary[parentNode.gameObject].NodeResearchTypeEnum))
						{
							// The connector is centred between the two nodes and turned by
							// atan(dy/dx), which lies between -90 and 90 degrees; for a parent at
							// (0,100) and node at (100,0), dy=100, dx=-100 and the angle is -45.
							var mid = new Vector3((parentNode.transform.position.x + node.Key.transform.position.x) / 2, (parentNode.transform.position.y + node.Key.transform.position.y) / 2);
							var dy = parentNode.transform.position.y - node.Key.transform.position.y;
							var dx = parentNode.transform.position.x - node.Key.transform.position.x;
							var angle = Mathf.Atan(dy / dx) * Mathf.Rad2Deg;

							GameObject instance = GameObject.Instantiate(this.NodeConnectionPrefab, this.transform);
							instance.transform.position = mid;
							instance.transform.rotation = Quaternion.Euler(0, 0, angle);
							// dy is scaled by screen height over reference height, and dividing by
							// sin(angle) gives the slanted length; with a factor of 2, dy=200
							// gives 100, and at 45 degrees the width is about 141.4.
							var processedDy = dy / (Screen.height / this._canvasScaler.referenceResolution.y);
							instance.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Abs(processedDy / Mathf.Sin(angle * Mathf.PI / 180.0f)), instance.GetComponent<RectTransform>().sizeDelta.y);
							if (angle > 0)
							{
								// For positive angles the fill starts from the other end of the
								// image.
								instance.transform.GetChild(0).GetComponent<Image>().fillOrigin = 1;
							}

							if (this.nodeDictionary[parentNode.gameObject].ResearchState == ResearchNodeViewModel.ResearchStateEnum.Researched)
							{
								instance.transform.GetChild(0).GetComponent<Image>().fillAmount = node.Value.ResearchState == ResearchNodeViewModel.ResearchStateEnum.Researched ? 1.0f : 0.5f;
							}
							else
							{
								instance.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
							}

							// Both view models are stored so ReorderNodeConnections can recompute
							// the fill later.
							instance.GetComponent<NodeConnectionFillController>().ChildNodeViewModel = node.Value;
							instance.GetComponent<NodeConnectionFillController>().ParentNodeViewModel = this.nodeDictionary[parentNode.gameObject];
							instance.transform.SetAsFirstSibling();
							this.nodeConnections.Add(instance.transform);
						}
					}
				}
			}
		}
	}
}
