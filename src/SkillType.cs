public enum SkillType {
	None,
	Hill_10,	// 입힌 데미지의 10%만큼 파티 회복
}
