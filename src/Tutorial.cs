/*
 * Runs the tutorial steps, each opening the Message dialog with its text and a handler that sets
 * up the step's demo. Steps that set RotationEnabled change it before the dialog opens
 * (FirstAiStep, Rotation, AssemblingTarget) or inside the handler (FinishMainPhase). The hand
 * sprite starts fully transparent and fades in. In FirstPlayersMove, Rotation, AssemblingTarget
 * and SkippingTurn it loops forever and is returned undestroyed, so callers hold the only
 * reference. FirstAiStep plays a full scripted move and reports completion through its optional
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Tween;

public static class Tutorial {

	public static void FirstAiStep(FiguresLine line, Board board, System.Action callback = null) {
		GameSession.Instance.RotationEnabled = false;
		GameSession.Instance.SkippingEnabled = false;

		// The line is rebuilt with fixed shapes, and the second figure is rotated, so the scripted
		// demo always starts from the same layout.
		line.ClearImmediate();
		line.GenerateFigure(1, Level.Instance.GetFigure(Figure.Shape.LBlock), GameSession.Instance.Colors[0]);
		line.GenerateFigure(1, Level.Instance.GetFigure(Figure.Shape.ZBlock), GameSession.Instance.Colors[0]);
		line.GenerateFigure(1, Level.Instance.GetFigure(Figure.Shape.Dot), GameSession.Instance.Colors[0]);
		line[1].Rotate(1, false);

		var figure = line[2];

		DialogHandler handler = (d, res) => {
			// Touch stays off until the hand fades out, so the player cannot move pieces while the
			// move is being shown.
			Game.Instance.ActiveTouch = false;

			var hand = Object.Instantiate(Prefabs.Hand);
			// Parenting the hand to the figure makes it follow the figure's flight to the board
			// without a tween of its own.
			hand.transform.parent = figure.transform;
			hand.transform.localPosition = new Vector3(0, 0, -1);
			hand.transform.localScale = Vector3.one;
			hand.color = Palette.WhiteTransparent;
			line.RemoveFigure(figure);

			figure.transform.parent = null;
			figure.transform.localScale = Vector3.one;

			hand.RunTween(new ColorTo(Color.white, 0.4f, ColorChannels.RGBA));

			figure.RunTween(new Sequence(
				new Delay(0.4f), 
				new EaseExponentialOut(new PositionTo(board[5, 5].transform.position.Translate(0, 0, -1), 0.7f)), 
				new InvokeAction(() => {
					// Highlighting is cleared straight after the placement, so the highlight only
					// serves the TryToSetFigure call.
					board.HighlightFigure(figure);
					board.TryToSetFigure(figure);
					board.HighlightFigure(null);

					line.GenerateFigure();

					// The hand is unparented first because destroying a GameObject also destroys
					// its children.
					hand.transform.parent = null;
					Object.Destroy(figure.gameObject);

					hand.RunTween(new Sequence(
						new ColorTo(Palette.WhiteTransparent, 0.4f, ColorChannels.RGBA),
						new InvokeAction(() => {
							Object.Destroy(hand.gameObject);
							Game.Instance.ActiveTouch = true;
							if (callback != null) callback();
						})
					));
				})
			));
		};

		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "To make a move place figure from bottom bar to the field.\n\nJust like that.", handler, "CANCELED"));
	}

	public static tk2dSprite FirstPlayersMove(FiguresLine line, Board board) {
		var hand = Object.Instantiate(Prefabs.Hand);
		hand.color = Palette.WhiteTransparent;

		DialogHandler handler = (d, res) => {
			var lockList = new List<Point2>() { new Point2(4, 5), new Point2(4, 4), new Point2(5, 4), new Point2(5, 3) };
			// Four cells go to LockCells, including (4, 4), the cell the hand points at.
			board.LockCells(lockList);

			hand.RunTween(new RepeatForever(new Sequence(
				new InvokeAction(() => { hand.transform.position = line[1].transform.position.Translate(0, 0, -1); }, true),
				new ColorTo(Color.white, 0.4f, ColorChannels.RGBA),
				new PositionTo(board[4, 4].transform.position.Translate(0, 0, -1), 0.7f),
				new ColorTo(Palette.WhiteTransparent, 0.4f, ColorChannels.RGBA)
			)));
		};

		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "Now try by yourself. It's simple!", handler, "CANCELED"));


		return hand;
	}

	public static tk2dSprite Rotation(FiguresLine line, Board board) {
		var hand = Object.Instantiate(Prefabs.Hand);
		hand.color = Palette.WhiteTransparent;
		GameSession.Instance.RotationEnabled = true;

		DialogHandler handler = (d, res) => {
			hand.transform.position = line[0].transform.position.Translate(0, 0, -1);
			hand.RunTween(new ColorTo(Color.white, 0.4f, ColorChannels.RGBA));
			// The pulse shrinks the hand to 0.8 in 0.3 s and grows it back to 1 in 0.6 s, so each
			// tap gesture lasts 0.9 s.
			hand.RunTween(new RepeatForever(new Sequence(
				new EaseExponentialOut(new ScaleTo(0.8f, 0.3f, Axes.XYZ)), 
				new EaseExponentialOut(new ScaleTo(1f, 0.6f, Axes.XYZ))
			)));
		};

		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "You can rotate a figure\nby tapping on it.\n\nLet's try!", handler, "CANCELED"));

		return hand;
	}

	public static tk2dSprite AssemblingTarget(FiguresLine line, Board board) {
		GameSession.Instance.RotationEnabled = false;
		var hand = Object.Instantiate(Prefabs.Hand);
		hand.color = Palette.WhiteTransparent;

		DialogHandler handler = (d, res) => {
			// Same pattern as FirstPlayersMove, but the cells and hand target (3, 4) sit one
			// column left and the loop starts at figure 0.
			var lockList = new List<Point2>() { new Point2(3, 5), new Point2(3, 4), new Point2(3, 3), new Point2(4, 3) };
			board.LockCells(lockList);

			hand.RunTween(new RepeatForever(new Sequence(
				new InvokeAction(() => { hand.transform.position = line[0].transform.position.Translate(0, 0, -1); }, true),
				new ColorTo(Color.white, 0.4f, ColorChannels.RGBA),
				new PositionTo(board[3, 4].transform.position.Translate(0, 0, -1), 0.7f),
				new ColorTo(Palette.WhiteTransparent, 0.4f, ColorChannels.RGBA)
			)));
		};

		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "To complete a round you need to combine figures with the same color to a target shape shown on the\ntop of your screen.\n\nLet's try to complete the target\nright now.", handler, "CANCELED"));

		return hand;
	}

	public static void FinishMainPhase() {
		DialogHandler handler = (d, res) => {
			// Rotation, switched off in AssemblingTarget, is turned back on only in this handler.
			GameSession.Instance.RotationEnabled = true;
		};

		// One target counts as done, so the text shows DifficultyStep - 1; a DifficultyStep of 3
		// gives "Combine 2 more targets".
		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, string.Format("I hope you get the point.\n\nCombine {0} more targets to complete the first round.", Level.Instance.DifficultyStep - 1), handler, "CANCELED"));
	}

	public static tk2dSprite SkippingTurn(Button skipButton) {
		var hand = Object.Instantiate(Prefabs.Hand);
		hand.color = Palette.WhiteTransparent;

		DialogHandler handler = (d, res) => {
			// Unity's == reports a destroyed object as null, so if the hand is destroyed before
			// the handler runs, nothing happens.
			if (hand == null) return;
			// Attached to the skip button, the hand follows the button and sits one unit in front
			// of it.
			hand.transform.parent = skipButton.transform;
			hand.transform.localPosition = new Vector3(0, 0, -1);

			hand.RunTween(new ColorTo(Color.white, 0.4f, ColorChannels.RGBA));
			hand.RunTween(new RepeatForever(new Sequence(
				new EaseExponentialOut(new ScaleTo(0.8f, 0.3f, Axes.XYZ)),
				new EaseExponentialOut(new ScaleTo(1f, 0.6f, Axes.XYZ))
			)));
		};

		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "If you have no good figures\non your bar you can skip a turn\nto get a new one.", handler, "CANCELED"));

		return hand;
	}

	public static void CleanerHint() {
		// No handler is passed, so this hint changes nothing when the dialog ends.
		DialogManager.Instance.OpenDialog(new DialogIntention<MessageInTransition, MessageOutTransition>(Dialogs.Message, "The figure you just used\nwas a cleaner.\n\nIf you place it on blocks they will be removed from the field.", null, "CANCELED"));
	}
}
