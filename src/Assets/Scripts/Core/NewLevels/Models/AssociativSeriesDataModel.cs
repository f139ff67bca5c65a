// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
	public class AssociativSeriesDataModel
	{
		public enum State
		{
			NOP,
			Match
		}

		/// <summary>
		/// Starts as NOP, the enum's first member and default value, until CurrentState is set; the
		/// setter stores any value unchecked.
		/// </summary>
		private State m_currentState;

		public State CurrentState
		{
			set
			{
				m_currentState = value;
			}
			get
			{
				return m_currentState;
			}
		}
	}
}
