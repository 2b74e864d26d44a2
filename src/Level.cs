using UnityEngine;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// Lazily created singleton; Reset drops it so the next access reloads the config.
/// </summary>
public class Level : IXmlSerializable
{
	public enum Node
	{
		None,
		DifficultyStep,
		StartedTurns,
		TurnsStep,
		CleanerStep,
		LateGameLevel,
		LateTurnsStep,
		LateCleanerStep,
		FirstLevelAdditionalTurns,
		StartedColors,
		AddColorEvery,
		MaximumColors,
		CleanerMinLevel,
		BonusCleanerMin,
		BonusCleanerMax,
		BonusCleanerFieldFill,
		Figures
	}


	// Duplicate for requests
	private readonly Figure.Shape[] FIGURES =
	{
		Figure.Shape.BackLBlock,
		Figure.Shape.LBlock,
		Figure.Shape.SBlock,
		Figure.Shape.ZBlock,
		Figure.Shape.TBlock,
		Figure.Shape.Stick,
		Figure.Shape.Dot,
		Figure.Shape.Corner,
		Figure.Shape.Cube,
		Figure.Shape.ShortStick
	};
	// ======================================================
	// Константы по умолчанию
	// = Конфиг
	// ======================================================
	const int DIFFICULTY_STEP = 5;	// Сложность обновляется каждые N ходов
	const int STARTED_TURNS = 30;		// С 30-ти ходов начинаем

	const int FIRST_LEVEL_ADDITIONAL_TURNS = 10;	// Первый уровень чутка осложнён

	const int TURNS_STEP = 10;			// Прибавка к ходам за каждый уровень
	const int CLEANER_STEP = 20;		// Уборщики зачисляются раз в N очков

	const int LATE_GAME_LEVEL = 20;		// Поздний уровень волшебником(с)
	const int LATE_TURNS_STEP = 15;
	const int LATE_CLEANER_STEP = 10;

	const int STARTED_COLORS = 3;			// Сколько цветов открыто в начале игры (max 7, не включая розовый)
	const int ADD_COLOR_EVERY = 3;		// Каждые N уровней добавляется по цвету
	const int MAXIMUM_COLORS = 6;			// Максимальное кол-во цветов

	const int CLEANER_MIN_LEVEL = 4;		// С какого уровня начинаются уборщики

	const int BONUS_CLEANER_MIN = 20;		// Бонусные уборщики - случайные
	const int BONUS_CLEANER_MAX = 40;
	const float BONUS_CLEANER_FIELD_FILL = (1f / 2f);	// Наполнение поля при котором работают бонусные уборщики. 0.5 = 50%


	// ======================================================
	// Конфигурация уровней :/
	// Вшитый в скрипт конфиг пошаговой игрушки тетрисоподобной внутри вот этого класса.
	// ======================================================
	static Level _instance;

	public int StartedTurns = STARTED_TURNS;				// Ходы начала уровня игры
	public int LateGameLevel = LATE_GAME_LEVEL;				// Поздний уровень #m9
	public int FirstLevelAdditionalTurns = FIRST_LEVEL_ADDITIONAL_TURNS;
	public int DifficultyStep = DIFFICULTY_STEP;		// Шаг сложности по уровням
	public int StartedColors = STARTED_COLORS;			// Начальное кол-во цветов
	public int AddColorEvery = ADD_COLOR_EVERY;		// Добавление цветов и их макс. количество
	public int MaximumColors = MAXIMUM_COLORS;		// Макс такое говно за раз :/
	public int CleanerMinLevel = CLEANER_MIN_LEVEL;		// Начало уборщиков
	public int BonusCleanerMin = BONUS_CLEANER_MIN;		// Кол-во очков для бонусного уборщика
	public int BonusCleanerMax = BONUS_CLEANER_MAX;
	public float BonusCleanerFieldFill = BONUS_CLEANER_FIELD_FILL;	// Наполнение поля при котором работают бонусные уборщики
	// Privates
	int _turnsStep = TURNS_STEP;		// Шаг ходов по уровням
	int _lateTurnsStep = LATE_TURNS_STEP;
	int _cleanerStep = CLEANER_STEP;		// Количество очков за уборщик
	int _lateCleanerStep = LATE_CLEANER_STEP;
	float[] _chances; // Шансы выпадения каждой фигуры (в течение каждого уровня)
	float _total; // Сумма шансов

	

	// ======================================================
	// Интерфейс
	// ======================================================
	public static Level Instance
	{
		get
		{
			// The first access loads the config from Resources.
			if (_instance == null)
				_instance = new Level();
			
			return _instance;
		}
	}

	public int GetTurnsStep(int level)
	{
		// Levels below LateGameLevel use the early step; from LateGameLevel on, the late one.
		return level < LateGameLevel ? _turnsStep : _lateTurnsStep;
	}

	public int GetCleanerStep(int level)
	{
		return level < LateGameLevel ? _cleanerStep : _lateCleanerStep;
	}

	public Level()
	{
		LoadInnerConfig();
	}

	// ======================================================
	// Конфиг
	// ======================================================
	void LoadInnerConfig()
	{
		// Defaults come first, so a missing file or a missing node keeps the built-in value.
		LoadDefaultConfig();

		// Если есть ресурс конфига - юзаем его
		var r = Resources.Load<TextAsset>("config");

		if (r != null)
			LoadConfigFromFile(new MemoryStream(r.bytes));
		else
			UnityEngine.Debug.LogError("!ATTENTION!: Config.xml does not found!");
	}

	void LoadConfigFromFile(Stream stream)
	{
		using (var reader = XmlReader.Create(stream))
		{
			// Начальные шансы
			_chances = new float[FIGURES.Length];
			// Weights reset to 1, so a shape absent from the XML keeps weight 1.
			for (int i = 0; i < FIGURES.Length; i++)
				_chances[i] = 1f; // Одинаковые шансики

			Deserialize(reader);

			// Суммируем шансы для расчётов рандомного коэффициента
			_total = 0f;
			// _total must be recomputed after parsing; GetFigure scales its random draw by it.
			for (int i = 0; i < _chances.Length; i++)
				_total += _chances[i];
		}
	}

	void LoadDefaultConfig()
	{
		// Начальные шансы
		_total = 0f;
		_chances = new float[FIGURES.Length];
		for (int i = 0; i < _chances.Length; i++)
		{
			_chances[i] = 1f; // Одинаковые шансики
			_total += _chances[i];
		}
		// Константы по умолчанию
		StartedTurns = STARTED_TURNS;				// Ходы начала уровня игры
		_turnsStep = TURNS_STEP;
		_cleanerStep = CLEANER_STEP;
		LateGameLevel = LATE_GAME_LEVEL;				// Поздний уровень #m9
		_lateTurnsStep = LATE_TURNS_STEP;
		_lateCleanerStep = LATE_CLEANER_STEP;
		FirstLevelAdditionalTurns = FIRST_LEVEL_ADDITIONAL_TURNS;
		DifficultyStep = DIFFICULTY_STEP;		// Шаг сложности по уровням
		StartedColors = STARTED_COLORS;			// Начальное кол-во цветов
		AddColorEvery = ADD_COLOR_EVERY;		// Добавление цветов и их макс. количество
		MaximumColors = MAXIMUM_COLORS;		// Макс такое говно за раз :/
		CleanerMinLevel = CLEANER_MIN_LEVEL;		// Начало уборщиков
		BonusCleanerMin = BONUS_CLEANER_MIN;		// Кол-во очков для бонусного уборщика
		BonusCleanerMax = BONUS_CLEANER_MAX;
		BonusCleanerFieldFill = BONUS_CLEANER_FIELD_FILL;	// Наполнение поля при котором работают бонусные уборщики
	}

	// ======================================================
	// Интерфейс
	// ======================================================
	public int GetTurnsForLevel(int level)
	{
		// Defaults: level 1 = 30 + 0 + 10 = 40, level 2 = 40, level 3 = 30 + 20 - 10 = 40, level 5
		// = 70, level 20 = 30 + 15 * 19 = 315. The 3..4 reduction always uses the early step.
		return (StartedTurns + GetTurnsStep(level) * (level - 1)) + (level == 1 ? FirstLevelAdditionalTurns : 0) - ((level > 2 && level < 5) ? _turnsStep : 0);
	}

	// ======================================================
	// Static Interface
	// ======================================================
	public static void Reset()
	{
		_instance = null;
	}

	public Figure GetFigure(Figure.Shape figure)
	{
		return GameObject.Instantiate(Prefabs.Figures[figure]);
	}

	public Figure GetFigure(bool rotate = true)
	{
		// Шансы для каждой фигуры
		var figure = Figure.Shape.LBlock;

		// По шансам определяем фигуру на выпадение
		var rand = (float)Help.Random.NextDouble() * _total;
		// Walks the running sum of the weights in FIGURES order. With all weights 1 and _total 10,
		// rand 3.5 picks index 3 (ZBlock). If nothing matches, LBlock is kept.
		var chance = 0f;
		// FIGURES order must match the indexes of _chances.
		for (int i = 0; i < FIGURES.Length; i++)
		{
			chance += _chances[i];

			if (rand < chance)
			{
				figure = FIGURES[i];
				break;
			}
		}


		// Создаём новую фигуру
		var f = GameObject.Instantiate(Prefabs.Figures[figure]);

		// Рандомим поворот
		if (rotate)
		{	// 0.75% шанс того, что фигура даже не повернется
			// q is 0..3, each equally likely; 0 leaves the figure as built.
			var q = Help.Random.Next(4);
			if (q > 0)
				f.Rotate(q, false);
		}

		return f;
	}
	// ======================================================
	// Сериализация
	// ======================================================
	public void Deserialize(XmlReader reader)
	{
		// Достаём нужные нам значения из XML'а
		var nodeEnum = Help.GetEnumValues<Node>();
		// Element names select a Node; inside Figures they select a Shape instead. Text goes to
		// the current node. Unknown names leave the state unchanged.
		var currentNode = Node.None;

		var shapeEnum = Help.GetEnumValues<Figure.Shape>();
		var figure = Figure.Shape.BackLBlock;

		while (reader.Read())
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					{
						if (currentNode == Node.Figures)
						{
							foreach (Figure.Shape shape in shapeEnum)
								if (reader.Name == shape.ToString())
								{
									figure = shape;
									break;
								}	
						}
						else
						{
							foreach (Node node in nodeEnum)
								if (reader.Name == node.ToString())
								{
									currentNode = node;
									break;
								}
						}

						break;
					}

				case XmlNodeType.Text:
					{
						switch (currentNode)
						{
							case Node.Figures:
								for (int i = 0; i < FIGURES.Length; i++)
									if (FIGURES[i] == figure)
									{
										// An unparseable weight falls back to 1.
										_chances[i] = Help.ParseFloat(reader.Value, 1f);
										break;
									}
								break;
							case Node.DifficultyStep:
								DifficultyStep = Help.ParseInt(reader.Value, DIFFICULTY_STEP);
								break;
							case Node.StartedTurns:
								StartedTurns = Help.ParseInt(reader.Value, STARTED_TURNS);
								break;
							case Node.TurnsStep:
								_turnsStep = Help.ParseInt(reader.Value, TURNS_STEP);
								break;
							case Node.CleanerStep:
								_cleanerStep = Help.ParseInt(reader.Value, CLEANER_STEP);
								break;
							case Node.LateGameLevel:
								LateGameLevel = Help.ParseInt(reader.Value, LATE_GAME_LEVEL);
								break;
							case Node.LateTurnsStep:
								_lateTurnsStep = Help.ParseInt(reader.Value, LATE_TURNS_STEP);
								break;
							case Node.LateCleanerStep:
								// LATE_CLEANER_STEP is 10, so the fallback is always that
								// constant.
								_lateCleanerStep = Help.ParseInt(reader.Value, (LATE_CLEANER_STEP < 1) ? _cleanerStep : LATE_CLEANER_STEP);
								break;
							case Node.FirstLevelAdditionalTurns:
								FirstLevelAdditionalTurns = Help.ParseInt(reader.Value, FIRST_LEVEL_ADDITIONAL_TURNS);
								break;
							case Node.StartedColors:
								StartedColors = Help.ParseInt(reader.Value, STARTED_COLORS);
								// Clamped to 1..7; MaximumColors below gets the same range.
								if (StartedColors > 7) StartedColors = 7;
								else if (StartedColors < 1) StartedColors = 1;
								break;
							case Node.AddColorEvery:
								AddColorEvery = Help.ParseInt(reader.Value, ADD_COLOR_EVERY);
								break;
							case Node.MaximumColors:
								MaximumColors = Help.ParseInt(reader.Value, MAXIMUM_COLORS);
								if (MaximumColors > 7) MaximumColors = 7;
								else if (MaximumColors < 1) MaximumColors = 1;
								break;
							case Node.CleanerMinLevel:
								CleanerMinLevel = Help.ParseInt(reader.Value, CLEANER_MIN_LEVEL);
								break;
							case Node.BonusCleanerMin:
								BonusCleanerMin = Help.ParseInt(reader.Value, BONUS_CLEANER_MIN);
								break;
							case Node.BonusCleanerMax:
								BonusCleanerMax = Help.ParseInt(reader.Value, BONUS_CLEANER_MAX);
								break;
							case Node.BonusCleanerFieldFill:
								BonusCleanerFieldFill = Help.ParseFloat(reader.Value, BONUS_CLEANER_FIELD_FILL);
								break;
						}				
						break;
					}

				case XmlNodeType.EndElement:
					{
						foreach (Node node in nodeEnum)
							if (reader.Name == node.ToString())
							{
								// Only the end of Figures leaves shape mode; shape end tags match
								// no Node.
								if (node == Node.Figures) 	currentNode = Node.None;
								else 						currentNode = node;
								break;
							}	

						break;
					}
			}
		}
	}

	// Serializing on our side...
	public void Serialize(XmlWriter writer)
	{
		// The config is read-only at runtime.
		throw new NotImplementedException("You don't need to save this data from the gameplay!");
	}
	// ======================================================
}
