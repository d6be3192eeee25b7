using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// The agent's recap answers of a sale; none until the agent gives them.
	/// </summary>
	[Serializable]
	public class AgentRecapQuestions
	{
	}
}
