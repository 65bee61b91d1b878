/*
 * Event arguments that carry a result status, a message and an optional result object. Every
 * constructor ends in the (status, result) one, which sets Message to an empty string.
 */
using System;

namespace Assets.Scripts.Common
{
    public class ResultEventArgs : EventArgs
    {
        /// <summary>
        /// The no-argument form gives status None with a null Obj.
        /// </summary>
        public ResultEventArgs()
            : this(ResultStatus.None) { }
        /// <summary>
        /// true maps to Success and false maps to Failure.
        /// </summary>
        public ResultEventArgs(bool success)
            : this(success ? ResultStatus.Success : ResultStatus.Failure) { }
        /// <summary>
        /// Leaves Obj null through the chained constructor.
        /// </summary>
        public ResultEventArgs(ResultStatus status)
            : this(status, null)
        {
            Status = status;
            Message = string.Empty;
        }
        /// <summary>
        /// Maps true to Success and false to Failure, as the bool constructor above does, and keeps
        /// result in Obj.
        /// </summary>
        public ResultEventArgs(bool success, object result)
            : this(success ? ResultStatus.Success : ResultStatus.Failure, result)
        {
            Obj = result;
        }
        public ResultEventArgs(ResultStatus status, object result)
        {
            Status = status;
            Message = string.Empty;
            Obj = result;
            
        
        }
        #region Puplic Properties
        /// <summary>
        ///     Обработка результата
        /// </summary>
        public ResultStatus Status { get; set; }
        /// <summary>
        ///     Сообщение с ошибкой
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        ///     Данные
        /// </summary>
        public object Obj { get; set; }
        #endregion
    }
}
