namespace Quest.Schema.Common.Snapshot.Descriptions
{
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Text.RegularExpressions;
	using Quest.Schema.Common.Interfaces.Snapshot;
	using Quest.Schema.Common.Interfaces.Tree.Search;
	using Quest.Schema.Common.Snapshot.ScriptProcessing;

	/// <summary>
	/// Contains set of expressions useful to detect correctness of search.
	/// </summary>
	public abstract class CommonGranularExpressions
	{
		#region Types

		/// <summary>
		/// Declares base expression.
		/// </summary>
		public abstract class BaseExpression : Expression<SearchLevels>
		{
			#region Fields

			/// <summary>
			/// This is the script text the expression renders as. It is built from the placeholder
			/// and the matched value, and is independent of what Execute tests.
			/// </summary>
			private readonly string m_scriptValue;

			#endregion

			#region Properties

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="CommonGranularExpressions.BaseExpression"/> class.
			/// </summary>
			/// <param name="scriptValue"></param>
			protected BaseExpression(string scriptValue)
			{
				m_scriptValue = scriptValue;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Represents the expression as string. 
			/// </summary>
			/// <returns></returns>
			public override sealed string AsString()
			{
				return m_scriptValue;
			}

			#endregion
		}

		/// <summary>
		/// Declares common name expression.
		/// </summary>
		public abstract class NameExpression : BaseExpression
		{
			#region Fields

			/// <summary>
			/// Counts levels back from the last one: 0 tests the item's own name, 1 its owner's.
			/// </summary>
			private readonly int m_endLevelShift;

			#endregion

			#region Properties

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="CommonGranularExpressions.NameExpression"/> class.
			/// </summary>
			/// <param name="endLevelShift"></param>
			protected NameExpression(int endLevelShift, string scriptValue)
				: base(scriptValue)
			{
				m_endLevelShift = endLevelShift;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Executes a specified value.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public sealed override bool Execute(SearchLevels value)
			{
				// Levels keyed by something other than strings are not filtered by name, so the
				// test passes.
				SearchLevels<string> obj =  value as SearchLevels<string>;
				if (ReferenceEquals(obj, null))
				{
					return true;
				}
				// With 3 levels and a shift of 1 this is index 1, the owner of the last level.
				int modifiedIndex = obj.Count - 1 - m_endLevelShift;
				// There are fewer levels than the shift reaches, for example no owner level, so
				// there is nothing to compare and the test passes.
				if (modifiedIndex < 0)
				{
					return true;
				}
				return CheckIndex(obj[modifiedIndex].Index);
			}

			/// <summary>
			/// Determines whether index is correct.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			protected abstract bool CheckIndex(string index);
			#endregion
		}

		/// <summary>
		/// Declares simple name expression.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Simplicity overall is more priority.")]
		public sealed class SimpleNameExpression : NameExpression
		{
			#region Fields

			private readonly string m_value;

			#endregion

			#region Properties

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="SimpleNameExpression"/> class.
			/// </summary>
			/// <param name="value"></param>
			/// <param name="endLevelShift"></param>
			/// <param name="scriptValue"></param>
			public SimpleNameExpression(string value, int endLevelShift, string scriptValue)
				: base(endLevelShift, scriptValue)
			{
				m_value = value;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Determines whether index is correct.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			protected override bool CheckIndex(string index)
			{
				// String equality is ordinal and case-sensitive.
				return index == m_value;
			}

			#endregion
		}

		/// <summary>
		/// Declares regex name expression.
		/// </summary>
		public sealed class RegExNameExpression : NameExpression
		{
			#region Fields

			private readonly Regex m_regex;

			#endregion

			#region Properties

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="RegExNameExpression"/> class.
			/// </summary>
			/// <param name="regExExpression"></param>
			/// <param name="endLevelShift"></param>
			public RegExNameExpression(string regExExpression, int endLevelShift, string scriptValue)
				: base(endLevelShift, scriptValue)
			{
				// Compiled once per expression. Singleline lets "." match line breaks, so a "%"
				// turned into ".*" also spans multi-line names.
				m_regex = new Regex(regExExpression, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
			}

			#endregion

			#region Methods

			/// <summary>
			/// Determines whether index is correct.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			protected override bool CheckIndex(string index)
			{
				// The pattern built by AddNameExpression is anchored with ^ and $, so this is a
				// whole-string match.
				return m_regex.IsMatch(index);
			}

			#endregion
		}

		/// <summary>
		/// Declares id expression.
		/// </summary>
		public sealed class IdExpression : BaseExpression
		{
			#region Fields

			private readonly int m_id;

			#endregion

			#region Properties

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="IdExpression"/> class.
			/// </summary>
			/// <param name="id"></param>
			public IdExpression(int id, string scriptValue)
				: base(scriptValue)
			{
				m_id = id;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Executes a specified value.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public override bool Execute(SearchLevels value)
			{
				// Levels not keyed by int are not filtered by id, so the test passes.
				SearchLevels<int> obj = value as SearchLevels<int>;
				if (ReferenceEquals(obj, null))
				{
					return true;
				}
				return obj.LastLevel.Index == m_id;
			}
			#endregion
		}

		/// <summary>
		/// Declares type expression.
		/// </summary>
		public sealed class TypeExpression : BaseExpression
		{
			#region Fields

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int m_type;

			#endregion

			#region Properties

			/// <summary>
			/// Gets a type.
			/// </summary>
			public int Type
			{
				[DebuggerStepThrough]
				get
				{
					return m_type;
				}
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="TypeExpression"/> class.
			/// </summary>
			/// <param name="type"></param>
			public TypeExpression(int type, string scriptValue)
				: base(scriptValue)
			{
				m_type = type;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Executes a specified value.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public override bool Execute(SearchLevels value)
			{
				// The type is a bit mask, and every bit of m_type must be set in the level's type.
				// A mask of 0 always matches.
				return (value.LastLevelTypeIndex & m_type) == m_type;
			}

			/// <summary>
			/// Determines whether this instance and another specified expression object have the same value.
			/// </summary>
			/// <param name="other"></param>
			/// <returns></returns>
			public override bool Equals(Expression<SearchLevels> other)
			{
				// Equality rests on the type mask only; the script text is ignored.
				TypeExpression obj = other as TypeExpression;
				if (ReferenceEquals(null, obj))
				{
					return false;
				}
				if (ReferenceEquals(this, obj))
				{
					return true;
				}
				return obj.m_type == m_type;
			}

			/// <summary>
			/// Determines whether this instance and another specified expression object have the same value.
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public override bool Equals(object obj)
			{
				if (ReferenceEquals(null, obj))
				{
					return false;
				}
				if (ReferenceEquals(this, obj))
				{
					return true;
				}
				return Equals(obj as TypeExpression);
			}

			/// <summary>
			/// Gets hash code.
			/// </summary>
			/// <returns></returns>
			public override int GetHashCode()
			{
				return (base.GetHashCode() * 397) ^ m_type;
			}
			#endregion
		}
		#endregion

		#region Fields

		#endregion

		#region Properties

		#endregion

		#region Constructors

		/// <summary>
		///  Initializes a new instance of the <see cref="CommonGranularExpressions"/> class.
		/// </summary>
		protected CommonGranularExpressions()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Generates expression using owner.
		/// </summary>
		/// <param name="typeExp"></param>
		/// <param name="idPlaceHolder"></param>
		/// <param name="namePlaceHolder"></param>
		/// <param name="ownerPlaceHolder"></param>
		/// <param name="obj"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Maximum level of complexity is acceptable for this method.")]
		protected static Expression<SearchLevels> ItemWithOwner(TypeExpression typeExp, string idPlaceHolder, string namePlaceHolder, string ownerPlaceHolder, SearchLevels obj, NameTypes[] modifiers)
		{
			// The parts are joined with And: type, owner name (shift 1), own name, then id.
			MultiExpression<SearchLevels> result = new MultiExpression<SearchLevels>(MultiExpressionType.And);
			AddTypeExpression(obj, typeExp, result);
			// addNop is true here, so a missing or unfiltered owner still adds Nop. With
			// string-keyed levels the result therefore never ends up empty.
			AddNameExpression(ownerPlaceHolder, 1, obj, modifiers, result, true);
			AddNameExpression(namePlaceHolder, 0, obj, modifiers, result);
			AddIdExpression(idPlaceHolder, obj, result);
			if (result.Items.Count == 0)
			{
				// Nothing applied, so Nop is returned. The Item variants below return null in this
				// case, and their callers must check for it.
				return Expression<SearchLevels>.Nop;
			}
			if (result.Items.Count == 1)
			{
				// A single condition is returned unwrapped, without an And wrapper.
				return result.Items[0];
			}
			return result;
		}

		/// <summary>
		/// Generates expression using owner.
		/// </summary>
		/// <param name="idPlaceHolder"></param>
		/// <param name="namePlaceHolder"></param>
		/// <param name="ownerPlaceHolder"></param>
		/// <param name="obj"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		protected static Expression<SearchLevels> ItemWithOwner(string idPlaceHolder, string namePlaceHolder, string ownerPlaceHolder, SearchLevels obj, NameTypes[] modifiers)
		{
			MultiExpression<SearchLevels> result = new MultiExpression<SearchLevels>(MultiExpressionType.And);
			AddNameExpression(ownerPlaceHolder, 1, obj, modifiers, result, true);
			AddNameExpression(namePlaceHolder, 0, obj, modifiers, result);
			AddIdExpression(idPlaceHolder, obj, result);
			if (result.Items.Count == 0)
			{
				return Expression<SearchLevels>.Nop;
			}
			if (result.Items.Count == 1)
			{
				return result.Items[0];
			}
			return result;
		}

		/// <summary>
		/// Generates expression.
		/// </summary>
		/// <param name="typeExp"></param>
		/// <param name="idPlaceHolder"></param>
		/// <param name="namePlaceHolder"></param>
		/// <param name="obj"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		protected static Expression<SearchLevels> Item(TypeExpression typeExp, string idPlaceHolder, string namePlaceHolder, SearchLevels obj, NameTypes[] modifiers)
		{
			MultiExpression<SearchLevels> result = new MultiExpression<SearchLevels>(MultiExpressionType.And);
			AddTypeExpression(obj, typeExp, result);
			AddNameExpression(namePlaceHolder, 0, obj, modifiers, result);
			AddIdExpression(idPlaceHolder, obj, result);
			if (result.Items.Count == 0)
			{
				// Returns null, not Nop, when neither type, name nor id applies.
				return null;
			}
			if (result.Items.Count == 1)
			{
				return result.Items[0];
			}
			return result;
		}

		/// <summary>
		/// Generates expression.
		/// </summary>
		/// <param name="idPlaceHolder"></param>
		/// <param name="namePlaceHolder"></param>
		/// <param name="obj"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		protected static Expression<SearchLevels> Item(string idPlaceHolder, string namePlaceHolder, SearchLevels obj, NameTypes[] modifiers)
		{
			MultiExpression<SearchLevels> result = new MultiExpression<SearchLevels>(MultiExpressionType.And);
			AddNameExpression(namePlaceHolder, 0, obj, modifiers, result);
			AddIdExpression(idPlaceHolder, obj, result);
			if (result.Items.Count == 0)
			{
				return null;
			}
			if (result.Items.Count == 1)
			{
				return result.Items[0];
			}
			return result;
		}

		/// <summary>
		/// Generates expression without id.
		/// </summary>
		/// <param name="namePlaceHolder"></param>
		/// <param name="obj"></param>
		/// <param name="modifiers"></param>
		/// <returns></returns>
		protected static Expression<SearchLevels> ItemWithoutId(string namePlaceHolder, SearchLevels obj, NameTypes[] modifiers)
		{
			MultiExpression<SearchLevels> result = new MultiExpression<SearchLevels>(MultiExpressionType.And);
			AddNameExpression(namePlaceHolder, 0, obj, modifiers, result);
			if (result.Items.Count == 0)
			{
				return null;
			}
			if (result.Items.Count == 1)
			{
				return result.Items[0];
			}
			return result;
		}

		/// <summary>
		/// Adds id expression to a specified  result value.
		/// </summary>
		/// <param name="placeHolder"></param>
		/// <param name="levels"></param>
		/// <param name="result"></param>
		protected static void AddIdExpression(string placeHolder, SearchLevels levels, MultiExpression<SearchLevels> result)
		{
			SearchLevels<int> newObj = levels as SearchLevels<int>;
			if (!ReferenceEquals(newObj, null))
			{
				// The script text is the placeholder joined to the last level's id, for example
				// "x.id" and 42 give "x.id=42".
				result.Add(new IdExpression(newObj.LastLevel.Index, placeHolder + "=" + newObj.LastLevel.Index));
			}
		}

		/// <summary>
		/// Adds name expression to a specified  result value.
		/// </summary>
		/// <param name="placeHolder"></param>
		/// <param name="endLevelShift"></param>
		/// <param name="levels"></param>
		/// <param name="modifiers"></param>
		/// <param name="result"></param>
		protected static void AddNameExpression(string placeHolder, int endLevelShift, SearchLevels levels, NameTypes[] modifiers, MultiExpression<SearchLevels> result)
		{
			AddNameExpression(placeHolder, endLevelShift, levels, modifiers, result, false);
		}

		/// <summary>
		/// Adds name expression to a specified result value.
		/// </summary>
		/// <param name="placeHolder"></param>
		/// <param name="endLevelShift"></param>
		/// <param name="levels"></param>
		/// <param name="modifiers"></param>
		/// <param name="result"></param>
		/// <param name="addNop"></param>
		protected static void AddNameExpression(string placeHolder, int endLevelShift, SearchLevels levels, NameTypes[] modifiers, MultiExpression<SearchLevels> result, bool addNop)
		{
			SearchLevels<string> obj = levels as SearchLevels<string>;
			if (!ReferenceEquals(obj, null))
			{
				// The levels do not reach back far enough. For example, with 1 level and a shift
				// of 1 there is no owner. When addNop is set, Nop is added in its place.
				if (levels.Count - endLevelShift <= 0)
				{
					if (addNop)
					{
						result.Add(Expression<SearchLevels>.Nop);
					}
					return;
				}
				int modifierIndex = levels.Count - 1 - endLevelShift;
				if (modifierIndex < 0)
				{
					if (addNop)
					{
						result.Add(Expression<SearchLevels>.Nop);
					}
					return;
				}
				SearchLevel<string> objLevel = obj[levels.Count - 1 - endLevelShift];
				// Modifiers are indexed from the first level, not from the end. Levels beyond the
				// array default to Equal: with 3 levels, shift 0 and two modifiers, Equal is used.
				NameTypes modifier = modifierIndex < modifiers.Length ? modifiers[modifierIndex] : NameTypes.Equal;
				// An empty name or the None modifier adds no name condition.
				if (string.IsNullOrEmpty(objLevel.Index) || modifier == NameTypes.None)
				{
					if (addNop)
					{
						result.Add(Expression<SearchLevels>.Nop);
					}
					return;
				}

				switch (modifier)
				{
					case NameTypes.Equal:
						// Single quotes are doubled for the literal, so a'b is rendered as 'a''b'.
						result.Add(new SimpleNameExpression(objLevel.Index, endLevelShift, placeHolder + "='" + objLevel.Index.Replace("'", "''") + "'"));
						return;
					case NameTypes.Like:
						// Regex.Escape leaves "%" untouched, so it can be swapped for ".*"
						// afterwards: "ab%" becomes "^ab.*$".
						result.Add(new RegExNameExpression("^" + Regex.Escape(objLevel.Index).Replace("%", ".*") + "$", endLevelShift, placeHolder + " LIKE '" + objLevel.Index.Replace("'", "''") + "'"));
						return;
					default:
						// Any NameTypes value other than Equal, Like or None throws.
						throw new System.ApplicationException("Wrong logical branch.");
				}
			}
		}

		/// <summary>
		/// Adds type expression to a specified result value.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="expression"></param>
		/// <param name="result"></param>
		protected static void AddTypeExpression(SearchLevels obj, TypeExpression expression, MultiExpression<SearchLevels> result)
		{
			// The type condition is added only when the level's type carries all of the
			// expression's bits. Otherwise it is left out of the result.
			if ((obj.LastLevelTypeIndex & expression.Type) == expression.Type)
			{
				result.Add(expression);
			}
		}
		#endregion
	}
}
