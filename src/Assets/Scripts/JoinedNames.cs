// 같은 멤버를 가진 다른 버전의 이름을 Game06의 클래스에 잇는다.
global using Game04UIShooterReadyPage = Game06UIShooterReadyPage;
global using Game05DataPlayer = Game06DataPlayer;
global using Game05DataUtil = Game06DataUtil;
global using Game05UINotifyPage = Game06UINotifyPage;
