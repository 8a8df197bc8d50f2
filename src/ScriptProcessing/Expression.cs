namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
	using System;

	/// <summary>
	/// Defines abstract expression.
	/// </summary>
	public abstract class Expression<T> : IEquatable<Expression<T>>
	{
		/// <summary>
		/// Defines an empty expression. Always returns true at execution.
		/// </summary>
#pragma warning disable 612
		public static readonly Expression<T> Nop = new NopExpression();
#pragma warning restore 612

		/// <summary>
		/// Represents the expression as string. 
		/// </summary>
		/// <returns></returns>
		public abstract string AsString();

		/// <summary>
		/// Executes the current expression with a specified value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public abstract bool Execute(T value);

		/// <summary>
		/// Gets length of scripts string.
		/// </summary>
		/// <returns></returns>
		public virtual int OutputStringLength()
		{
			// AsString may return null, as Nop does, which counts as length zero.
			return (AsString() ?? string.Empty).Length;
		}

		/// <summary>
		/// Converts the current expression to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return AsString();
		}

		/// <summary>
		/// Determines whether this instance and another specified expression object have the same value.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public virtual bool Equals(Expression<T> other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			// Compares rendered text only, ordinal and case-sensitive, so two expressions that
			// print the same are equal, and so are two that both print null.
			return string.Equals(AsString(), other.AsString(), StringComparison.Ordinal);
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
			// The exact runtime type must match here, unlike the typed Equals above, which
			// compares text alone.
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((Expression<T>)obj);
		}

		/// <summary>
		/// Generates hash code for an object.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			string value = AsString();
			if (value == null)
			{
				// Null text hashes like empty text, and equal text always gives an equal hash, so
				// the hash agrees with Equals.
				return string.Empty.GetHashCode();
			}
			return value.GetHashCode();
		}

		/// <summary>
		/// Constructs a new expression.
		/// </summary>
		protected Expression()
		{
		}

		/// <summary>
		/// Defines an empty expression. Always returns true at execution.
		/// </summary>
		private sealed class NopExpression : Expression<T>
		{
			public override string AsString()
			{
				// Renders as null, so its output length is zero.
				return null;
			}

			public override bool Execute(T value)
			{
				return true;
			}
		}

		/// <summary>
		/// Optimizes the current expression.
		/// </summary>
		public virtual void Optimize()
		{
		}
	}
}
