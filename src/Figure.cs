using System;
using System.IO;
using UnityEngine;
using Tween;
using TouchScript.Gestures;

/// <summary>
/// Фигура - как таковая - состоит из множества блоков
/// Может быть любой
/// Все дела
/// Юзает Тача для взаимодействия
/// </summary>
[AddComponentMenu("Cubica/Figure")]
public class Figure : MonoBehaviour, IBinarySerializable
{
	/// <summary>
	/// Side of the square block matrix; _matrix holds N * N = 9 cells and the collider is 58 * N
	/// units wide, so changing N means changing both.
	/// </summary>
	public const int N = 3; // Размер квадратной матрицы данной фигуры
	public enum Shape
	{
		BackLBlock,
		LBlock,
		SBlock,
		ZBlock,
		TBlock,
		Stick,
		Dot,
		Corner,
		Cube,
		ShortStick
	}
	// ======================================================
	// Данные
	// ======================================================
	[SerializeField, HideInInspector]
	Block.ColorType _color;
	TapGesture _tap;
	TransformGesture _drag;

	public DragHandler OnDrag;
	public FigureHandler OnRotated;

	// Множество блоков, из которых затем будет собран список всех возможных фигур
	// в виде мартицы
	// Always must be = 3x3. Rotation and calculations for all coords depends on this value
	[SerializeField, HideInInspector]
	Block[] _matrix = new Block[N * N];

	// Текущий поворот блока - для того, чтобы точно поставить фигуру в нужный угол
	// если она была повёрнута слегка не на нужный угол
	[SerializeField, HideInInspector]
	int _currentAngle;

	BaseTween _rotationTween;
	BaseTween _positionTween;

	public bool CanBeRotated = true;

	// ======================================================
	// Interface
	// ======================================================
	public Block this[int x, int y]
	{
		// Row-major layout: cell (x = 2, y = 1) is _matrix[5].
		get { return _matrix[y * N + x]; }
		set { _matrix[y * N + x] = value; }
	}
	
	public Block.ColorType Color
	{
		get
		{
			return _color;
		}

		set
		{
			_color = value;

			// The colour is stored first, so it is kept even when there are no blocks to paint
			// yet; empty cells are skipped.
			if (_matrix == null)
				return;

			for (int i = 0; i < N * N; i++)
			{
				if (_matrix[i] != null)
					_matrix[i].Color = _color;
			}
		}
	}

	public bool IsCleaner
	{
		get { return _color == Block.ColorType.Cleaner; }
	}

	// ======================================================
	// Unity.
	// ======================================================
	void Awake()
	{
		// Инициализируем слушателей тача
		_tap = gameObject.AddComponent<TapGesture>();
		_drag = gameObject.AddComponent<TransformGesture>();
		_drag.Type = TransformGesture.TransformType.Translation;
		_drag.ScreenTransformThreshold = 0.2f; // Чтобы иметь небольшой радиус для тача (надо было делать сразу)

		var c = gameObject.AddComponent<BoxCollider2D>();
		// 58 units per cell, so 3 cells give a 174 x 174 box that covers the whole matrix
		// whichever cells are filled; as a trigger it only catches touches.
		c.size = new Vector2(Block.SIZE * N, Block.SIZE * N);
		c.isTrigger = true;

		// Вешаем хэндлеры
		_tap.Tapped += (sender, e) =>
		{
			// Рассчитываем поворот фигуры
			if (!GameSession.Instance.RotationEnabled || !CanBeRotated)
				return;

			// Reached only when the session allows rotation and CanBeRotated is set; OnRotated
			// fires after the turn has started.
			Rotate();	
			SoundManager.Instance.PlaySfx(SFX.RotateFigure);

			if (OnRotated != null)
				OnRotated(this);
		};


		_drag.StateChanged += (sender, e) =>
		{
			// Only these five states reach OnDrag, including Failed and Cancelled, so the handler
			// always learns that a drag has ended.
			switch (_drag.State)
			{
				case Gesture.GestureState.Began:
				case Gesture.GestureState.Changed:
				case Gesture.GestureState.Ended:
				case Gesture.GestureState.Failed:
				case Gesture.GestureState.Cancelled:
					{
						if (OnDrag != null)
							OnDrag(this, _drag);

						break;
					}
			}
		};
	}

	// ======================================================
	// Inner & Outer control (from out of the class)
	// ======================================================
	public void AssembleFromBlocks(Block[,] blocks)
	{
		// Удаляем неиспользуемые блоки
		for (int i = 0; i < N * N; i++)
		{
			// Old blocks are destroyed before the new ones are taken; blocks is indexed [x, y].
			if (_matrix[i] != null)
			{
				GameObject.Destroy(_matrix[i].gameObject);

				_matrix[i] = null;
			}
		}

		// Перемещаем блоки, раскиданные по объекту, в
		// матрицу 3 на 3
		for (int i = 0; i < N; i++)
			for (int j = 0; j < N; j++)
				if (blocks[j, i] != null)
				{
					this[j, i] = blocks[j, i];
					this[j, i].transform.parent = transform;
				}

		FixPositions();
	}

	/// <summary>
	/// Quarter turns, clamped to 1..3, so 0 or a negative value still turns once.
	/// </summary>
	public void Rotate(int multiplication = 1, bool animate = true)
	{
		// Закручиваем фигуру на N раз
		if (multiplication < 1)
			multiplication = 1;
		else if (multiplication > 3)
			multiplication = 3;

		// A running turn is stopped first; the new target comes from _currentAngle, not from the
		// current transform.
		if (_rotationTween != null)
			this.StopTween(_rotationTween);

		RotateMatrix(multiplication);

		// -90 за каждое вращение
		_currentAngle -= 90 * multiplication;

		// Делаем реагирование чуть более точным :D
		while (_currentAngle == -360)
			_currentAngle += 360;

		// _currentAngle falls by 90 per quarter turn, and exactly -360 is folded back to 0.
		// Animated: ease to that absolute angle over 0.5 s, blocks marked InAction until the final
		// action clears them.
		if (animate)
		{
			_rotationTween = new Sequence(new EaseExponentialOut(new RotationTo(0, 0, _currentAngle, 0.5f)), new InvokeAction(() => 
			{
				_rotationTween = null;
				MarkBlocksInAction(false);
			}));

			this.RunTween(_rotationTween);
			MarkBlocksInAction();
		}
		else
		{
			// Sets the absolute angle, as FixRotation does, whatever rotation the figure had.
			transform.localRotation = Quaternion.Euler(0f, 0f, _currentAngle);
			
			Fix3D();
		}	
	}

	public void FixRotation()
	{
		// Sets the absolute angle, so it is right whatever rotation the transform had.
		transform.localRotation = Quaternion.Euler(0f, 0f, _currentAngle);
		Fix3D();
	}
	// ======================================================
	// Helpers :^)
	// ======================================================
	void MarkBlocksInAction(bool inAction = true)
	{
		for (int i = 0; i < N * N; i++)
			if (_matrix[i] != null)
				_matrix[i].InAction = inAction;
	}

	void Fix3D()
	{
		for (int i = 0; i < N * N; i++)
			if (_matrix[i] != null)
				_matrix[i].Fix3D();
	}
	// ======================================================
	// Magic! ^___^
	// ======================================================
	// Эта штука закручивает нашу матрицу, переставляя блоки против часовой стрелки
	void RotateMatrix(int cycles = 1)
	{
		// Если за раз нужно повернуть на больше, чем 90 градусов - что-ж.. повторяем :D
		for (int i = 0; i < cycles; i++)
			for (int i1 = 0; i1 < N / 2; i1++)
				for (int j = 0; j < N - N / 2; j++)
					Roll(this[i1, j], this[N - 1 - j, i1], this[N - 1 - i1, N - 1 - j], this[j, N - 1 - i1]);
	}

	void Roll(Block a, Block b, Block c, Block d)
	{
		var t = a;
		a = b;
		b = c;
		c = d;
		d = t;
	}

	public void FixPositions()
	{
		// Centres the blocks using the highest used column and row. Example: a stick in row 0,
		// columns 0..2 gives maxX = 2, so x = -58, 0, 58 and y = 0. The used cells are assumed to
		// start at column 0 and row 0.
		var maxX = 0;
		var maxY = 0;

		for (int i = 0; i < N; i++)
			for (int j = 0; j < N; j++)
				if (this[j, i] != null)
				{
					maxX = Mathf.Max(maxX, j);
					maxY = Mathf.Max(maxY, i);
				}

		for (int i = 0; i < N; i++)
			for (int j = 0; j < N; j++)
				if (this[j, i] != null)
				{
					this[j, i].transform.localPosition = new Vector3(Block.SIZE * j - (Block.SIZE * (maxX / 2f)),
						Block.SIZE * i - (Block.SIZE * (maxY / 2f)),
						0f);
				}
	}

	public void MoveToTheLine(Vector3 pos)
	{
		if (_positionTween != null)
			this.StopTween(_positionTween);

		var npos = pos;
		// The tween heads for pos shifted by -10 on z and scales back to 1; the final action snaps
		// exactly to pos.
		npos.z -= 10f;

		_positionTween = new Sequence(new EaseExponentialOut(new Union(new PositionTo(npos, 0.5f), new ScaleTo(1f, 0.5f))), new InvokeAction(() =>
		{
			transform.localPosition = pos;
		}));

		this.RunTween(_positionTween);
	}

	public void StopMoveActions()
	{
		// A stopped tween never runs its final action, so references are cleared and blocks
		// unmarked here.
		if (_positionTween != null)
		{
			this.StopTween(_positionTween);
			_positionTween = null;
		}

		if (_rotationTween != null)
		{
			this.StopTween(_rotationTween);
			_rotationTween = null;

			MarkBlocksInAction(false);
		}
	}

	// ======================================================
	// ======================================================
	public void Wave()
	{
		// 0.05 s delay per diagonal step: cell (2, 2) starts 0.2 s after (0, 0).
		for (int i = 0; i < N; i++)
			for (int j = 0; j < N; j++)
				if (this[j, i] != null)
					this[j, i].VerticalBounce((j + i) * 0.05f);
	}

	public void AnimateOut()
	{
		for (int i = 0; i < N * N; i++)
			if (_matrix[i] != null)
				_matrix[i].AnimateOut();
	}
	// ======================================================
	// Сериализация
	// 
	// Схема сохранения в бинарном виде:
	// 9 bytes – сначала записываем маску из bool, чтобы определить заполненые ячейки матрицы
	// 4 bytes – цвет
	// 4 bytes – угол поворота
	// ======================================================
	public void Serialize(BinaryWriter writer)
	{
		// Маска
		for (int i = 0; i < N * N; i++)
			writer.Write(_matrix[i] != null);

		// The order must match Deserialize: mask, colour as int32, angle as int32, 17 bytes in
		// all.
		writer.Write((int) _color);

		writer.Write(_currentAngle);
	}

	public void Deserialize(BinaryReader reader)
	{
		// Маска
		for (int i = 0; i < N * N; i++)
			if (reader.ReadBoolean())
			{
				// Only the mask is stored; blocks are rebuilt from the shared prefab. Expects a
				// fresh figure with an empty matrix.
				_matrix[i] = Instantiate(Prefabs.Block);
				_matrix[i].transform.parent = transform;
			}

		FixPositions();

		// Set after the blocks exist, so the setter paints every one of them.
		Color = (Block.ColorType)reader.ReadInt32();

		_currentAngle = reader.ReadInt32();

		// Needs _currentAngle to be read first.
		FixRotation();

		Fix3D();
	}
}
