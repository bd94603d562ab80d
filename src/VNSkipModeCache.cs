/// <summary>
/// Remembers the last BGM item and the current looping-sound item, which is cleared when the loop
/// stops.
/// </summary>
public class VNSkipModeCache 
{
	private VNItem currentBGM;
	private VNItem repeatingSound;

	public void changeBGM(VNItem item){
		currentBGM = item;
	}

	public void addLoopingSound(VNItem item){
		repeatingSound = item;
	}

	public void removeLoopingSound(){
		repeatingSound = null;
	}

}
