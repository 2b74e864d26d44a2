/*
 * A 10 by 10 grid of cells that holds placed blocks, previews drops and finds target shapes. Awake
 * builds the cells and stores them row-major; Init must run once the board is positioned, because
 * both the drop preview and FindCellAt depend on the world rectangle it computes. HighlightFigure
 * maps each block of a dragged figure to a cell and records whether the drop is legal.
 * TryToSetFigure then commits the drop using that saved cell list, so it must follow a
 * HighlightFigure call for the same figure. Locked cells demand that a drop cover exactly them.
 * CheckTargets lifts matching single-color shapes off the board.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tween;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Cubica/Board")]
public class Board : MonoBehaviour, IBinarySerializable
{
	public const int N = 10;

	/// <summary>
	/// Row-major storage: the cell at column x and row y sits at index y * N + x, so (3, 2) is
	/// element 23.
	/// </summary>
	[SerializeField, HideInInspector] private Cell[] _matrix = new Cell[N * N];
	private Rect _worldArea;

	private List<Cell> _lockedCells;
	private List<Cell> _highlightedCells;
	private bool _legitDrop;


	public Cell this[int x, int y]
	{
		get { return _matrix[y * N + x]; }
		set { _matrix[y * N + x] = value; }
	}

	private void Awake()
	{
		for (var i = 0; i < N; i++)
		{
			for (var j = 0; j < N; j++)
			{
				var cell = Instantiate(Prefabs.Cell);
				cell.name = string.Format("Cell [{0}, {1}]", j, i);
				cell.transform.parent = transform;
				cell.transform.localScale = Vector3.one;
				// Centres the grid on the board origin: column 0 lands at x = -4.5 * 58 = -261 and
				// column 9 at +261.
				cell.transform.localPosition = new Vector3((-5 + j + 0.5f) * Block.SIZE, (-5 + i + 0.5f) * Block.SIZE, 0.1f);

				// The four corners get a corner sprite, flipped on X in the right column and on Y
				// in the top row.
				if ((i == 0 || i == 9) && (j == 0 || j == 9)) cell.Sprite.SetSprite("CornerCell");

				if ((i == 0 || i == 9) && (j == 9)) cell.Sprite.FlipX = true;
				if ((j == 0 || j == 9) && (i == 9)) cell.Sprite.FlipY = true;

				this[j, i] = cell;
			}
		}
		SetChessShape();
		SetColorMode(Player.Instance.NightMode);
		AnimateIn();

		// Created last, but HighlightFigure relies on it being non-null.
		_highlightedCells = new List<Cell>();
	}

	public void Init()
	{
		// A 580-unit square whose bottom-left corner is 290 units left of and below the board's
		// position.
		_worldArea = new Rect(transform.position.x - 5 * Block.SIZE, transform.position.y - 5 * Block.SIZE, 2 * 5.0f * Block.SIZE, 2 * 5.0f * Block.SIZE);
	}

	public void Clear()
	{
		for (var i = 0; i < N * N; i++)
		{
			if (_matrix[i].Content == null) continue;

			_matrix[i].Content.AnimateOut();
			// Destruction waits one second so the fade-out can play; clearing Content detaches the
			// block from the cell first.
			Destroy(_matrix[i].Content.gameObject, 1.0f);
			_matrix[i].Content = null;
		}
	}

	public float CalculateFill()
	{
		var n = 0.0f;

		for (var i = 0; i < N * N; i++)
		{
			if (_matrix[i].Content != null) n++;
		}

		// Returns the occupied fraction from 0 to 1, e.g. 25 filled cells gives 0.25.
		return n / (N * N);
	}

	public void LockCells(List<Point2> coords = null)
	{
		// The previous locks are un-pulsed and recolored before the new set is applied; a null or
		// empty list just removes all locks.
		if (_lockedCells != null)
		{
			for (var i = 0; i < _lockedCells.Count; i++)
			{
				_lockedCells[i].Sprite.StopAllTweens();
				_lockedCells[i].SetNormalColor(Player.Instance.NightMode);
			}
			_lockedCells.Clear();
		}

		if (coords == null || coords.Count == 0)
		{
			_lockedCells = null;
			return;
		}

		if (_lockedCells == null) _lockedCells = new List<Cell>();

		for (var i = 0; i < coords.Count; i++)
		{
			var cell = this[coords[i].x, coords[i].y];
			_lockedCells.Add(cell);

			cell.SetHighlightColor(Player.Instance.NightMode, true);

			// The alpha pulses between 1 and 0.5 until the next LockCells call stops these tweens.
			cell.Sprite.RunTween(new RepeatForever(
									new Sequence(
										new EaseExponentialOut(new OpacityTo(1.0f, 0.6f)),
										new EaseExponentialIn(new OpacityTo(0.5f, 0.6f)))));
		}
	}

	private bool CheckLocks()
	{
		if (_lockedCells == null) return true;

		// A drop passes only if its highlighted cells are exactly the locked cells, same count and
		// every locked cell included.
		if (_lockedCells.Count != _highlightedCells.Count) return false;

		for (var i = 0; i < _lockedCells.Count; i++)
		{
			if (!_highlightedCells.Contains(_lockedCells[i])) return false;
		}

		return true;
	}

	public void HighlightFigure(Figure figure)
	{
		var night = Player.Instance.NightMode;

		// The previous preview is undone first: dimmed blocks get full opacity back and unlocked
		// cells get their normal color, while locked cells keep their lock highlight.
		for (var i = 0; i < _highlightedCells.Count; i++)
		{
			if (_highlightedCells[i].Content != null) _highlightedCells[i].Content.SetOpacity(1.0f);

			if (_lockedCells != null && _lockedCells.Contains(_highlightedCells[i])) continue;
			_highlightedCells[i].SetNormalColor(night);
		}
		_highlightedCells.Clear();
		_legitDrop = false;

		if (figure == null) return;

		// d counts the figure's blocks and c counts those that can land; a 4-block figure with one
		// block over an occupied cell gives d = 4 and c = 3, which is illegal.
		var c = 0;
		var d = 0;

		// Rows outer and columns inner; TryToSetFigure walks the shape in this same order.
		for (var j = 0; j < 3; j++)
		{
			for (var k = 0; k < 3; k++)
			{
				if (figure[k, j] == null) continue;

				if (_worldArea.Contains(figure[k, j].transform.position))
				{
					var cell = FindCellAt(figure[k, j].transform.position);
					_highlightedCells.Add(cell);

					// A cleaner may cover filled cells and even hang off the board, so every one
					// of its blocks counts as landable.
					if (figure.IsCleaner || cell.Content == null) c++;
				}
				else if (figure.IsCleaner)
				{
					c++;
				}
				d++;
			}
		}

		_legitDrop = (d == c);

		for (var i = 0; i < _highlightedCells.Count; i++)
		{
			if (figure.IsCleaner)
			{
				// A cleaner preview fades the blocks it would remove instead of tinting cells.
				if (_highlightedCells[i].Content != null) _highlightedCells[i].Content.SetOpacity(0.15f);
			}
			else
			{
				if (_lockedCells != null && _lockedCells.Contains(_highlightedCells[i])) continue;
				_highlightedCells[i].SetHighlightColor(night, _legitDrop);
			}
		}
	}

	public bool TryToSetFigure(Figure figure)
	{
		// Relies entirely on the state left by the most recent HighlightFigure call.
		if (!_legitDrop || _highlightedCells.Count == 0 || !CheckLocks()) return false;

		var k = 0;
		// For a cleaner, this stays true only if the cleaner removes no block at all.
		var wasEmpty = figure.IsCleaner;

		// Walks the shape in the same row-by-row order as HighlightFigure so k lines up with
		// _highlightedCells.
		for (var i = 0; i < 3; i++)
		{
			for (var j = 0; j < 3; j++)
			{
				if (figure[j, i] == null) continue;

				if (figure.IsCleaner)
				{
					// Off-board cleaner blocks added no cell to the list, so k is not advanced for
					// them.
					if (!_worldArea.Contains(figure[j, i].transform.position)) continue;
					if (_highlightedCells[k].Content != null)
					{
						wasEmpty = false;
						_highlightedCells[k].Content.AnimateOut();
						Destroy(_highlightedCells[k].Content.gameObject, 1);
						_highlightedCells[k].Content = null;
					}
					k++;
				}
				else
				{
					// A legal non-cleaner drop has every block on the board, so k always matches;
					// the Content setter reparents the block under the cell.
					_highlightedCells[k].Content = figure[j, i];
					figure[j, i].Fix3D();
					k++;
				}
			}
		}

		if (figure.IsCleaner && Player.Instance.CleanerTutorial)
		{
			// The hint is shown only when the cleaner removed nothing, but the tutorial flag is
			// cleared either way.
			if (wasEmpty) Tutorial.CleanerHint();
			Player.Instance.CleanerTutorial = false;
		}

		return true;
	}

	private Cell FindCellAt(Vector2 pos)
	{
		// The offset is truncated to an int before the division: an offset of 150.7 gives 150 / 58
		// = column 2. Rect.Contains excludes the right and top edges, which keeps the result in
		// 0..9.
		var x = (int)(pos.x - _worldArea.x) / Block.SIZE;
		var y = (int)(pos.y - _worldArea.y) / Block.SIZE;

		return this[x, y];
	}

	public List<Figure> CheckTargets(out List<int> targets)
	{
		targets = new List<int>();
		var result = new List<Figure>();

		// For each target that still needs matches, every top-left position is tried row by row. A
		// match lowers the target's Value and stops that target's scan once Value reaches zero,
		// and matched blocks leave the board so they cannot match twice.
		for (var k = 0; k < GameSession.Instance.Targets.Count; k++)
		{
			if (GameSession.Instance.Targets[k].Value <= 0) continue;

			var templ = Targets.All[GameSession.Instance.Targets[k].Type];

			Figure figure;
			for (var j = 0; j < N; j++)
			{
				var isBreak = false;
				for (var i = 0; i < N; i++)
				{
					figure = CheckTargetAt(templ, i, j);
					if (figure == null) continue;

					result.Add(figure);
					targets.Add(k);
					GameSession.Instance.Targets[k].Value--;

					if (GameSession.Instance.Targets[k].Value <= 0)
					{
						isBreak = true;
						break;
					}
				}
				if (isBreak) break;
			}
		}
		// Returns null rather than an empty list when nothing matched; targets holds the target
		// index for each returned figure.
		return result.Count == 0 ? null : result;
	}

	private Figure CheckTargetAt(bool[,] target, int i, int j)
	{
		// GetLength(0) is the template width along x and GetLength(1) its height along y.
		if (i + target.GetLength(0) > N || j + target.GetLength(1) > N) return null;

		var subfigure = new Block[target.GetLength(0), target.GetLength(1)];
		// Every true template slot needs a block, and the first block found sets the color that
		// all the others must share.
		Block.ColorType? colorNorm = null;
		var matchedCells = new List<Cell>();

		for (var k = 0; k < target.GetLength(1); k++)
		{
			for (var l = 0; l < target.GetLength(0); l++)
			{
				if (!target[l, k]) continue;
				if (target[l, k] && (this[i + l, j + k].Content == null)) return null;
				if (colorNorm == null)
				{
					colorNorm = this[i + l, j + k].Content.Color;
				}
				else if (colorNorm.Value != this[i + l, j + k].Content.Color)
				{
					return null;
				}
				subfigure[l, k] = this[i + l, j + k].Content;
				matchedCells.Add(this[i + l, j + k]);
			}
		}

		// Cells are emptied only after the whole template has matched, so a failed match leaves
		// the board untouched.
		for (var k = 0; k < matchedCells.Count; k++)
		{
			matchedCells[k].Content = null;
		}

		var figure = new GameObject("TargetFound").AddComponent<Figure>();
		figure.AssembleFromBlocks(subfigure);
		figure.CanBeRotated = false;
		// The new figure is placed over the cell one step in on both axes from the match origin
		// and pulled 0.5 forward.
		figure.transform.position = this[i + 1, j + 1].transform.position.Translate(0, 0, -0.5f);

		return figure;
	}

	private void SetChessShape()
	{
		for (var i = 0; i < N; i++)
		{
			for (var j = 0; j < N; j++)
			{
				// A cell is dark when its column and row have the same parity: (0, 0) is dark and
				// (1, 0) is light.
				this[j, i].IsDark = ((j % 2 == 0 && i % 2 == 0) || (j % 2 != 0 && i % 2 != 0));
			}
		}
	}

	public void SetColorMode(bool night)
	{
		for (var i = 0; i < N * N; i++)
		{
			// Locked cells keep their lock highlight under the new mode.
			if (_lockedCells != null && _lockedCells.Contains(_matrix[i])) _matrix[i].SetHighlightColor(night, true);
			else _matrix[i].SetNormalColor(night);
		}
	}

	public void AnimateIn()
	{
		var opacity = Player.Instance.NightMode ? Palette.LightNight.a : Palette.Gray.a;

		for (var j = 0; j < N; j++)
		{
			for (var i = 0; i < N; i++)
			{
				this[i, j].Sprite.color = Help.SetOpacity(this[i, j].Sprite.color, 0);
				var posTo = this[i, j].transform.localPosition;
				// Each cell starts 20 units high and transparent, then slides into place in a
				// diagonal wave; cell (9, 9) starts 0.72 seconds after (0, 0).
				this[i, j].transform.Translate(0, 20, 0);
				this[i, j].Sprite.RunTween(
					new Sequence(
						new Delay((i + j) * 0.04f),
						new EaseExponentialOut(
							new Union(
								new OpacityTo(opacity, 0.5f),
								new PositionTo(posTo, 0.5f, Space.Self, Axes.XY)))),
					TimeMode.Warped);
			}
		}

		SoundManager.Instance.PlaySfx(SFX.BoardAppears);
	}

	public void AnimateOut()
	{
		for (var j = 0; j < N; j++)
		{
			for (var i = 0; i < N; i++)
			{
				// Per-iteration copies so each callback restores its own cell; resetting the
				// position after the fade lets a later AnimateIn start from the grid.
				var i1 = i;
				var j1 = j;
				var origPos = this[i, j].transform.localPosition;

				this[i, j].Sprite.RunTween(
					new Sequence(
						new Delay((i + j) * 0.04f),
						new EaseExponentialOut(
							new Union(
								new OpacityTo(0, 0.5f),
								new PositionBy(0, -20, 0, 0.5f, Space.Self))),
						new InvokeAction(() => this[i1, j1].transform.localPosition = origPos, false)),
					TimeMode.Warped);
			}
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		for (var i = 0; i < N * N; i++)
		{
			// The layout is one bool per cell in index order, followed by that cell's block data
			// when the bool is true; Deserialize reads it back in the same order.
			var notNull = _matrix[i].Content != null;
			writer.Write(notNull);
			if (!notNull) continue;

			_matrix[i].Content.Serialize(writer);
		}
	}

	public void Deserialize(BinaryReader reader)
	{
		for (var i = 0; i < N * N; i++)
		{
			if (!reader.ReadBoolean()) continue;

			// A fresh block is placed through the Cell.Content setter, which parents it to the
			// cell, and its color comes from the stream.
			_matrix[i].Content = Instantiate(Prefabs.Block);
			_matrix[i].Content.Deserialize(reader);
		}
	}
}
