/*
 * Maps a category id to a wizard id: FrameRequest gives 10, GlassRequest gives 99, and any other
 * id gives -1.
 */
namespace OrderingSystem.Globals
{
    public static class CommonServices
    {
		public static int GetSpecialWizardId(int id)
		{
			int SpecialWizardId = -1;

			if (id == (int)ProductCategorys.FrameRequest)
				SpecialWizardId = 10;
			else if (id == (int)ProductCategorys.GlassRequest)
				SpecialWizardId = 99;

			return SpecialWizardId;
		}
    }
}
