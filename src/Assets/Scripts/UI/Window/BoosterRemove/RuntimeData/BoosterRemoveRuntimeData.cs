/*
 * Values the booster refund mediator reads: display name, removed count, crystal multiplier and
 * icon sprite name.
 */
namespace Assets.Scripts.UI.Window.BoosterRemove.RuntimeData
{
	public class BoosterRemoveRuntimeData : IBoosterRemoveRuntimeData
	{
		public string LocalizedBoosterName { get; set; }
		
		public int RemovedBoosterCount { get; set; }
		
		public int CrystalDifferenceMultiplicator { get; set; }
		
		public string BoosterImageName { get; set; }
	}
}
