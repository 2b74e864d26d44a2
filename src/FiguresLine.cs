using Tween;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Класс вся линия фигур :/
/// </summary>
[AddComponentMenu("Cubica/Figures Line")]
public class FiguresLine : MonoBehaviour, IBinarySerializable
{
	// ======================================================
	// Statics
	// ======================================================
	const int SHIFT = 200;
	// ======================================================
	// Данные
	// ======================================================
	GameObject _line;
	/// <summary>
	/// Capacity 3 matches the line length, so moving figures about does not grow the list.
	/// </summary>
	List<Figure> _figures;
	public ClickButton SkipButton;
	public DragHandler OnFigureDrag;

	bool _activeRotation = false;
	// ======================================================
	// Интерфейс
	// ======================================================
	public int CleanersCount
	{
		get
		{
			var count = 0;

			for (int i = 0; i < _figures.Count; i++)
				if (_figures[i].IsCleaner)
					count++;

			return count;
		}
	}

	/// <summary>
	/// Access some figure by index
	/// </summary>
	public Figure this[int i]
	{
		get
		{
			// Out-of-range or missing list gives null instead of throwing.
			if (_figures == null || i < 0 || i >= _figures.Count)
				return null;

			return _figures[i];
		}
	}

	BaseTween RotationTween
	{
		get
		{
			// A new sequence on every read, so each skip runs a fresh half turn; _activeRotation
			// drops only when it ends.
			return new Sequence(
								new EaseExponentialOut(new RotationBy(0f, 0f, -180f, 0.7f)),
								new InvokeAction(() =>
								{
									_activeRotation = false;
								}));
		}
	}



	// ======================================================

	// ======================================================
	// Unity
	// ======================================================
	void Awake()
	{
		// Создаём массив фигур и ставим его размер хотябы на 3, чтобы не увеличивался при перемещениях
		_figures = new List<Figure>(3);

		// Создаём линию фигур (то, что за ними)
		_line = new GameObject("Line");
		_line.transform.parent = transform;
		_line.transform.localPosition = Vector3.zero;
		// Figures get local scale 1 under this parent, so they show at 0.8.
		_line.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

		SkipButton.OnPressed += SkipFigure;
	}

	void SkipFigure(object sender, EventArgs e)
	{
		//rotate
		if(!_activeRotation)
		{
			_activeRotation = true;
			SkipButton.Content.RunTween(RotationTween);
		}
	}

	public void RemoveFigure(Figure figure)
	{
		_figures.Remove(figure);
		FixPositions();
	}

	/// <summary>
	/// Oldest figures are evicted while more than 2 remain, so the line holds at most 3 after the
	/// add. Level 0 or below with no colour keeps the prefab's colour.
	/// </summary>
	public void GenerateFigure(int level, Figure figure, Block.ColorType? color)
	{
		// Удаляем даже лишнее (на всякий пиздец :D)
		while (_figures.Count > 2)
			DestroyFigureAt(0);

		// Генерим новую фигуру
		if (figure == null)
			figure = Level.Instance.GetFigure();

		figure.transform.parent = _line.transform;
		figure.transform.localScale = Vector3.one;
		figure.transform.localPosition = new Vector3();
		
		if (color != null)
			figure.Color = (Block.ColorType)color;
		else if (level > 0)
			figure.Color = GameSession.Instance.Colors[Help.Random.Next(GameSession.Instance.Colors.Count)];
		
		figure.OnDrag += OnFigureDrag;
		_figures.Add(figure);

		FixPositions();
	}

	public void DestroyFigureAt(int i)
	{
		// Removed from the list at once; the object slides 200 left and is destroyed after 1 s so
		// the animation can play.
		var f = _figures[i];
		_figures.RemoveAt(i);

		f.StopAllTweens();
		f.AnimateOut();
		f.RunTween(new EaseExponentialOut(new PositionBy(-200f, 0f, 0f, 0.6f)));

		Destroy(f.gameObject, 1f);
	}

	public void GenerateFigure()
	{
		// Генерируем фигуренцию
		GenerateFigure(Player.Instance.Level, null, null);
	}

	public void GenerateCleaner(bool booster = false)
	{		
		// A booster takes the cleaner prefab; otherwise a random shape is painted in the cleaner
		// colour.
		GenerateFigure(-1, booster ? Instantiate(Prefabs.Cleaner) : null, Block.ColorType.Cleaner);
	}

	/// <summary>
	/// The index only advances on kept figures, because removal shifts the later ones down.
	/// </summary>
	public void Clear(bool keepCleaners = true)
	{
		// Очищаем линию и перемещаем фигуры в их первичные положение
		for (int i = 0; i < _figures.Count; )
		{
			// Стиралим фигуру (если не надо оставлять уборщик)
			if (!keepCleaners || !_figures[i].IsCleaner)
				DestroyFigureAt(i);
			else
				i += 1;
		}
	}

	public void ClearImmediate()
	{
		// Очищаем линию и перемещаем фигуры в их первичные положение
		while (_figures.Count > 0)
		{
			var f = _figures[0];
			_figures.RemoveAt(0);
			Destroy(f.gameObject);
		}
	}

	public void Refill(bool keepCleaners = false)
	{
		// Полный перезахват
		// Если нужно оставлять баллоны - то всё сложнее
		if (!keepCleaners)
		{
			// Each call evicts the oldest once three are present, so three calls replace the whole
			// line.
			for (int i = 0; i < 3; i++)
				GenerateFigure(Player.Instance.Level, null, null);
			return;
		}

		Clear(true);

		while (_figures.Count < 3)
			GenerateFigure(Player.Instance.Level, null, null);
	}

	void MoveFigureToBasePosition(int idx)
	{
		if (idx < 0)
			idx = 0;
		else if (idx > 3)
			idx = 3;

		// x = (2 - idx) * -200 - 170: idx 0 → -570, 1 → -370, 2 → -170; the newest figure sits
		// rightmost.
		if (_figures[idx] != null)
			_figures[idx].MoveToTheLine(new Vector3((2 - idx) * SHIFT * -1 - 170f, 0f, 0f));
	}

	void FixPositions()
	{
		// Эта штука расставляет все фигуры
		for (int i = 0; i < _figures.Count; i++)
			MoveFigureToBasePosition(i);
	}

	public void ReturnToTheLine(Figure figure)
	{
		// Теперь находим позицию фигуры и возвращаем её в позицию линии
		for (int i = 0; i < _figures.Count; i++)
			if (figure == _figures[i])
			{
				figure.transform.parent = _line.transform;
				MoveFigureToBasePosition(i);
				break;
			}
	}
	// ======================================================
	// Сериализация
	// 
	// Схема:
	// 4 bytes - кол-во фигур на линии
	// N bytes - сериализуем фигуры
	// ======================================================
	public void Serialize(BinaryWriter writer)
	{
		// Counted first so the header matches the figures written after it.
		var c = 0;

		for (int i = 0; i < _figures.Count; i++)
			if (_figures[i] != null)
				c++;

		writer.Write(c);

		for (int i = 0; i < _figures.Count; i++)
			if (_figures[i] != null)
				_figures[i].Serialize(writer);
	}

	public void Deserialize(BinaryReader reader)
	{
		// Figures are appended to whatever the line already holds.
		var c = reader.ReadInt32();

		for (int i = 0; i < c; i++)
		{
			// OnDrag is hooked before Deserialize, which builds the blocks on this empty figure.
			var f = new GameObject("Figure").AddComponent<Figure>();
			f.transform.parent = _line.transform;

			// Вешаем на новую фигуру хэндлеры действий
			f.OnDrag += OnFigureDrag;

			f.Deserialize(reader);
			// Parenting kept the world scale; like a generated figure, it gets local scale 1.
			f.transform.localScale = Vector3.one;

			_figures.Add(f);
		}

		FixPositions();
	}
}
