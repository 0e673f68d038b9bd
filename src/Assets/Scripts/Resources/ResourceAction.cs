/*
 * Tracks a remaining count and its starting value, both set together.
 */
namespace Survival
{
	public class ResourcesTemplateAction
	{
		public int count_max;
		public int count;

		public ResourcesTemplateAction (int newCount)
		{
			count_max = count = newCount;
		}
	}

}
