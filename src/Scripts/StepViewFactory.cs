/// <summary>
/// Through a lazily created shared instance, returns FTEStoryCardStepView for step type "storycard"
/// and a plain FTEStepView for any other type, never null.
/// </summary>
public class StepViewFactory
{
	static private StepViewFactory _instance  = null;

	public StepViewFactory()
	{
	}

	public static StepViewFactory getInstance()
	{
		if( _instance == null )
		{
			_instance = new StepViewFactory();
		}
		return _instance;
	}

	public virtual FTEStepView creatStepView( StepVO stepVO  )
	{
		FTEStepView result = null;

		string  stepType = stepVO.type;

		if( stepType == FTEConstant.StepType.ST_StoryCard )
		{
			result = new FTEStoryCardStepView();
		}
		else
		{
			result = new FTEStepView();
		}
		return result;
	}
}
