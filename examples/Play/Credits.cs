// The start: the credits scene (a FallingGuide_Credits whose one stage switches to the Sequence_Credits) and the trailer scene.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Both the fader sprite and the category label get two colour tweens. Group 1 sends its
	/// fade-in callback to the sequence object and group 2 its fade-out callback, each by method
	/// name.
	/// </summary>
	static void Credits()
	{
		GameObject root = Go("UI Root (Credits)", null, typeof(UIRoot));
		Transform ui = Go("Camera", root.transform, typeof(Camera), typeof(UICamera)).transform;
		Sequence_Credits seq = Get<Sequence_Credits>(new GameObject("CreditsSequence"));
		seq.mainObjectType = ObjectType.Graphic;
		seq.faderSprite = Child<UISprite>("faderSprite", ui);
		Tween<TweenColor>(seq.faderSprite.gameObject, seq.gameObject, "OnFadedIn", 1);
		Tween<TweenColor>(seq.faderSprite.gameObject, seq.gameObject, "OnFadedOut", 2);
		seq.categoryLabel = Label("categoryLabel", ui, "");
		Tween<TweenColor>(seq.categoryLabel.gameObject, seq.gameObject, "OnCategoryFadedIn", 1);
		Tween<TweenColor>(seq.categoryLabel.gameObject, seq.gameObject, "OnCategoryFadedOut", 2);

		FallingGuide_Credits fg = Get<FallingGuide_Credits>(new GameObject("FallingGuide"));
		// The guide's credits length and the single stage's length are both 6000, so the stage
		// spans 0 to 6000.
		fg.isCredits = true;
		fg.creditsLength = 6000;
		Stage s = Child<Stage>("Credits", fg.transform);
		s.stageName = "Credits";
		s.length = 6000;
		// The stage's interpBegin is never set here, so the stage is taken from its field's
		// default start and ends at its own length.
		s.interpEnd = s.length;
		fg.stages = new[] { s };
		// The event's stage name must equal the stage's stageName "Credits" to attach. With offset
		// 0 at the beginning, it starts the credits sequence as the stage starts.
		StageEvent<Event_Sequence>("CreditsSequenceEvent", fg.transform, "Credits", StageRelativity.Beginning, 0, 0).sequence = seq;
	}

	static void Trailer()
	{
		// The trailer manager holds the animated player object and the particle emitter holder.
		TrailerManager tm = Get<TrailerManager>(new GameObject("TrailerManager"));
		GameObject player = Go("TrailerPlayer", null, typeof(TriggerAnimation));
		Get<TriggerAnimation>(player).animationComp = Anim(player, "trailer");
		GameObject emitters = new GameObject("TrailerEmitters");
		Go("Emitter", emitters.transform, typeof(ParticleSystem));
		tm.objects = new[] { player, emitters };
		TrailerSplash ts = Get<TrailerSplash>(new GameObject("TrailerSplash"));
		Transform ui = Go("Camera", Go("UI Root (Trailer)", null, typeof(UIRoot)).transform, typeof(Camera), typeof(UICamera)).transform;
		// Two splash panels, named Splash1 and Splash2, each shown for 3 s. Each starts inactive,
		// and displayOrder gives the order they are shown in.
		ts.displayOrder = new GameStartPanel[2];
		for (int i = 0; i < 2; i++)
		{
			GameStartPanel p = ts.displayOrder[i] = Child<GameStartPanel>("Splash" + (i + 1), ui);
			p.displayTime = 3f;
			Label("Label", p.transform, "Splash " + (i + 1));
			p.gameObject.active = false;
		}
	}
}
