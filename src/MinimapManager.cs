using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The north-up minimap around the player: one marker a tracked point, drawn as a UISprite under the
/// minimap widget. A marker out of the map's range is hidden, or shown as an arrow on the map's edge
/// pointing at it when it allows that.
/// </summary>
public class MinimapManager : MonoBehaviour
{
	public static MinimapManager Instance;

	public enum MarkerType
	{
		SelfMarker,
		LandingZone,
		Waypoint,
		Collectable
	}

	public enum MarkerStates
	{
		Hidden,
		Visible,
		OffScreen
	}

	public enum MarkerSprites
	{
		SelfMarker,
		LandingZone,
		Waypoint,
		Collectable,
		GoldRing,
		DefaultOffScreen
	}

	// One marker on the map
	public class MapMarker
	{
		public MarkerType Type;
		public Vector3 Position;
		public Vector3 Scale;
		public bool AllowRotation;
		public bool Animate;
		public bool ShowOffScreen;
		public MarkerStates State;
		public UISprite Sprite;
		public UISprite OffScreenSprite;
	}

	// The minimap widget the markers are drawn under
	public GameObject MarkerContainer;

	// Map radius in pixels, and the world distance shown at its edge
	public float MapRadius = 100.0f;
	public float MapRange = 5000.0f;

	public Transform PlayerTransform { get; set; }
	public bool UpdatingEnabled { get; set; }

	public List<MapMarker> Markers = new List<MapMarker>();

	void Awake()
	{
		Instance = this;
	}

	public MapMarker CreateMarker(MarkerType Type, Vector3 Position, Vector3 Scale, Color Colour, bool AllowRotation, bool Animate, bool ShowOffScreen, MarkerStates State, MarkerSprites Sprite, MarkerSprites OffScreenSprite)
	{
		MapMarker Marker = new MapMarker();
		Marker.Type = Type;
		Marker.Position = Position;
		Marker.Scale = Scale;
		Marker.AllowRotation = AllowRotation;
		Marker.Animate = Animate;
		Marker.ShowOffScreen = ShowOffScreen;
		Marker.Sprite = MakeSprite(Type + "_Marker", Sprite, Colour, Scale);
		Marker.OffScreenSprite = MakeSprite(Type + "_OffScreen", OffScreenSprite, Colour, Scale);
		SetState(Marker, State);

		Markers.Add(Marker);
		return Marker;
	}

	// Count markers of one kind, one a position
	public void CreateMarkerPool(MarkerType Type, int Count, List<Vector3> Positions, MarkerSprites Sprite)
	{
		for (int i = 0; (i < Count) && (i < Positions.Count); i++)
		{
			CreateMarker(Type, Positions[i], Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, Sprite, Sprite);
		}
	}

	// Moves the Index-th marker of that kind
	public void SetMarkerLocation(MarkerType Type, int Index, Vector3 Position)
	{
		int Found = 0;
		foreach (MapMarker Marker in Markers)
		{
			if (Marker.Type != Type)
			{
				continue;
			}
			if (Found == Index)
			{
				Marker.Position = Position;
				return;
			}
			Found++;
		}
	}

	// Takes away the marker of that kind at a place, as when its collectable is taken
	public void RemoveMarker(MarkerType Type, Vector3 Position)
	{
		MapMarker Marker = Markers.Find(Entry => (Entry.Type == Type) && ((Entry.Position - Position).sqrMagnitude < 1.0f));
		if (Marker != null)
		{
			DestroyMarker(Marker);
			Markers.Remove(Marker);
		}
	}

	public void ClearMarkers(MarkerType Type)
	{
		foreach (MapMarker Marker in Markers)
		{
			if (Marker.Type == Type)
			{
				DestroyMarker(Marker);
			}
		}
		Markers.RemoveAll(Marker => Marker.Type == Type);
	}

	public void ClearAllMarkers()
	{
		foreach (MapMarker Marker in Markers)
		{
			DestroyMarker(Marker);
		}
		Markers.Clear();
		UpdatingEnabled = false;
		PlayerTransform = null;
	}

	void LateUpdate()
	{
		if (!UpdatingEnabled || (PlayerTransform == null))
		{
			return;
		}

		float Pulse = 1.0f + 0.15f * Mathf.Sin(Time.time * 4.0f);

		foreach (MapMarker Marker in Markers)
		{
			// Map offset from the player, north up
			Vector3 Offset = Marker.Position - PlayerTransform.position;
			Vector2 MapPos = new Vector2(Offset.x, Offset.z) * (MapRadius / MapRange);

			if (MapPos.magnitude <= MapRadius)
			{
				SetState(Marker, MarkerStates.Visible);
				Marker.Sprite.transform.localPosition = new Vector3(MapPos.x, MapPos.y, 0.0f);
				Marker.Sprite.transform.localScale = Marker.Animate ? Marker.Scale * Pulse : Marker.Scale;

				// The player's marker turns with the plane's heading
				if (Marker.AllowRotation && (Marker.Type == MarkerType.SelfMarker))
				{
					Marker.Sprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -PlayerTransform.eulerAngles.y);
				}
			}
			else if (Marker.ShowOffScreen)
			{
				// An arrow on the edge, pointing at the marker
				SetState(Marker, MarkerStates.OffScreen);
				Vector2 Edge = MapPos.normalized * MapRadius;
				Marker.OffScreenSprite.transform.localPosition = new Vector3(Edge.x, Edge.y, 0.0f);
				Marker.OffScreenSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.Atan2(MapPos.y, MapPos.x) * Mathf.Rad2Deg - 90.0f);
			}
			else
			{
				SetState(Marker, MarkerStates.Hidden);
			}
		}
	}

	void SetState(MapMarker Marker, MarkerStates State)
	{
		Marker.State = State;
		Marker.Sprite.gameObject.SetActive(State == MarkerStates.Visible);
		Marker.OffScreenSprite.gameObject.SetActive(State == MarkerStates.OffScreen);
	}

	UISprite MakeSprite(string Name, MarkerSprites Sprite, Color Colour, Vector3 Scale)
	{
		GameObject SpriteObject = new GameObject(Name);
		if (MarkerContainer != null)
		{
			SpriteObject.transform.SetParent(MarkerContainer.transform, false);
		}
		SpriteObject.transform.localScale = Scale;

		UISprite NewSprite = SpriteObject.AddComponent<UISprite>();
		NewSprite.spriteName = Sprite.ToString();
		NewSprite.color = Colour;
		return NewSprite;
	}

	void DestroyMarker(MapMarker Marker)
	{
		if (Marker.Sprite != null)
		{
			Destroy(Marker.Sprite.gameObject);
		}
		if (Marker.OffScreenSprite != null)
		{
			Destroy(Marker.OffScreenSprite.gameObject);
		}
	}
}
