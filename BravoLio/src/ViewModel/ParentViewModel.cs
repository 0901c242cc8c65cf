namespace BravoLio.ViewModel
{
    using System.Windows;
    using System.Windows.Controls;
    using WPF = System.Windows.Media;
    using BravoLio.Bridge.Model;

    /// <summary>
    /// EventType 열거형
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// 연결 단계 표시 이벤트
        /// </summary>
        ConnectionStage = 0,

        /// <summary>
        /// MasterMute 변경 이벤트
        /// </summary>
        MasterMute = 1,

        /// <summary>
        /// 깜빡 임 이벤트
        /// </summary>
        Flash = 2,

        /// <summary>
        /// 종료 이벤트
        /// </summary>
        ClosingApp = 3,

        /// <summary>
        /// 상단 메시지 줄에 상황별 안내 글 출력
        /// </summary>
        HoverExplained = 4,
    }

    /// <summary>
    /// ParentEventHandler
    /// </summary>
    /// <param name="sender">보낸 사람</param>
    /// <param name="args">매개 변수</param>
    public delegate void ParentEventHandler(object sender, ParentEventArgs args);

    /// <summary>
    /// A view model's event for its parent: what happened, and its value.
    /// </summary>
    public class ParentEventArgs : System.EventArgs
    {
        public EventType EventType { get; private set; }
        public object Value { get; private set; }

        public ParentEventArgs(EventType eventType, object value)
        {
            EventType = eventType;
            Value = value;
        }
    }

}
