/*
 * UI icon for an enemy action: it holds a point label and a description string. A disable triggers
 * a delayed reparent to _parentTrans.
 */
using UnityEngine;
using TMPro;

public class EnemyActionIcon : MonoBehaviour
{
    [SerializeField] private Transform _parentTrans;
    [SerializeField] private TextMeshProUGUI _pointText;

    private string _description;
    public string Description => _description;

    private void OnDisable()
    {
        // 액션툴립이 비활성화 될때 객체가 파괴되지 않도록 부모- 자식간의 연결을 다른 객체로 변경.
        Invoke(nameof(ReAttach), 0.1f);
    }

    private void ReAttach()
    {
        transform.SetParent(_parentTrans);
    }

    public void SetPoint(int point)
    {
        _pointText.text = point.ToString();
        // Zero shows as blank: SetPoint(5) displays "5", SetPoint(0) displays nothing. Negative
        // values are shown as they are.
        if (point == 0)
        {
            _pointText.text = "";    
        }
    }
    
    public void SetDescription(string des)
    {
        _description = des;
    }
}
