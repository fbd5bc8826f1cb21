// Stand-in game server: the run (tutorial pass, start, continue, finish, title exam).
namespace GameServer
{
	public partial class GameLogic
	{
		// The first lesson's reward (the school lists it as 勾玉+5 声望+10).
		const int LessonJade = 5, LessonFame = 10;
	}
}
