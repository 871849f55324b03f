using UnityEngine;

/// <summary>
/// 덱에 있는 오브젝트들의 정보 클래스
/// 레벨, 강화, 레벨 등
/// </summary>
public class DeckData
{
	public string InstanceId { get; private set; }
	public SpawnableSO SO { get; }
	public int UpgradeLevel { get; private set; }

	/// <summary>
	/// 생성자를 통해 초기 강화 레벨을 설정할 수 있음
	/// </summary>
	/// <param name="template">원본 SO</param>
	/// <param name="initialUpgradeLevel">초기 강화 레벨 (기본값 0)</param>
	public DeckData(SpawnableSO template, int initialUpgradeLevel = 0, string instanceId = null)
	{
		// Each DeckData holds the result of template.Clone(), not the template object itself.
		SO = template.Clone() as SpawnableSO;
		UpgradeLevel = initialUpgradeLevel;
		// A null or empty id gets a new GUID. A given id is kept as passed.
		InstanceId = string.IsNullOrEmpty(instanceId) ? System.Guid.NewGuid().ToString() : instanceId;
	}

	public bool CanUpgrade => SO.CanUpgrade(UpgradeLevel);
	public bool IsUpgraded => SO.IsUpgraded(UpgradeLevel);

	/// <summary>
	/// Returns false and leaves UpgradeLevel unchanged when CanUpgrade is false.
	/// </summary>
	public bool Upgrade()
	{
		if (CanUpgrade)
		{
			UpgradeLevel++;
			return true;
		}
		return false;
	}
}
