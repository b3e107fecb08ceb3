/// <summary>
/// コスプレ一覧の 1 枠 (CosplayBox, CosplayBoxRecommend).
/// </summary>
public interface ICosplayBox
{
	void SetCosplayBase(CosplayBase cosplayBase);
	int GetCosplayId();
	bool IsHasSortView();
	void Draw();
	void SetBackground();
}
