// 연출 편집기의 UI. SDToolCamera가 이 이름공간을 쓴다.
namespace DirectionUI
{
}
