/*
 * Base for formation list icons. A subclass builds it from an LSharpBehavior and then calls
 * InitCallback, which hooks the EmBattleDragScrollView on the same GameObject so its selection
 * events reach the SelectDelegate that the panel registered through SetCallback, with the icon
 * itself passed along. SetCanDrag passes straight through to that drag component. The getters give
 * the panel the unit id, nature, real index and name, which subclasses fill in; subclasses also
 * supply GetIconName.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    /// <summary>
    /// 布阵列表图标基类：长按或拖出图标时通知布阵界面
    /// </summary>
    public abstract class BaseEmbattleIconCtrl
    {
        public delegate void SelectDelegate(BaseEmbattleIconCtrl ctrl, bool isSelect);

        protected LSharpBehavior _baseBehavior;
        protected GameObject _gameObject;
        protected int _unitId;
        protected int _nature;
        /// <summary>
        /// Stays -1 until a subclass assigns a real position; GetRealIndex returns it unchanged.
        /// </summary>
        protected int _realIndx = -1;
        protected string _name = string.Empty;
        protected EmBattleDragScrollView _dragView;
        protected SelectDelegate _selectDel;

        public BaseEmbattleIconCtrl(LSharpBehavior behavior)
        {
            _baseBehavior = behavior;
            _gameObject = behavior.gameObject;
        }

        /// <summary>
        /// 监听拖动组件的选中
        /// </summary>
        protected void InitCallback()
        {
            _dragView = _gameObject.GetComponent<EmBattleDragScrollView>();
            // The drag component is optional; without it no selection events are forwarded and
            // SetCanDrag does nothing.
            if (_dragView != null)
            {
                _dragView.AddCallback(OnSelect);
            }
        }

        private void OnSelect(bool isSelect)
        {
            // Selection events that arrive before SetCallback is called are dropped.
            if (_selectDel != null)
            {
                _selectDel(this, isSelect);
            }
        }

        public void SetCallback(SelectDelegate callback)
        {
            _selectDel = callback;
        }

        public void SetCanDrag(bool flag)
        {
            if (_dragView != null)
            {
                _dragView.SetCanDrag(flag);
            }
        }

        /// <summary>
        /// 名字用于列表排序
        /// </summary>
        public void SetName(string name)
        {
            _name = name;
            _gameObject.name = name;
        }

        public string GetName()
        {
            return _gameObject.name;
        }

        public int GetUnitId()
        {
            return _unitId;
        }

        public int GetNature()
        {
            return _nature;
        }

        public int GetRealIndex()
        {
            return _realIndx;
        }

        public GameObject GetGameObject()
        {
            return _gameObject;
        }

        public abstract string GetIconName();
    }
}
