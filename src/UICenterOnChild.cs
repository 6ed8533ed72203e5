/*
 * Snaps a ScrollRect's content to whole cells or whole pages of a GridLayoutGroup. Each drag moves
 * exactly one step forward or back, decided only by the direction of release, and Update then
 * eases the content's anchored position to that step's target. Awake caches the grid's starting
 * padding and position. Refresh must run before use, because only InitProperty counts the active
 * cells, sets the step size and, in page mode, pads the grid so the last page is full. Positions
 * are 1-based: _curGridCellIndex for cells and _curGridCellIndex2 for pages, each clamped to its
 * count. OnDragEnd reports the child at the new position whenever MoveGrid runs, which also
 * happens on Refresh and SetIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace NORDEREN
{
	[RequireComponent(typeof(ScrollRect))]
	public class UICenterOnChild:MonoBehaviour, IEndDragHandler,IBeginDragHandler
	{
        //移动类型
        public enum ScrollType
        {
            Horizontal,
            Vertical
        }
        //翻页类型
        public enum PageTurnType
        {
            OneByOne,   //每次翻一个子元素
            OnPage,     //每次翻页
        }

        //移动方向
        public ScrollType ScrollDirection;
        //翻页类型
        public PageTurnType PageType;
        //返回中间
        protected bool _centering = false;
        //列表容器所有项的数量
        protected int _totalGridCellCount = 0;
        //子元素间的间隔距离
        protected float _cellSpace = 0;
        //填充矫正
        protected float _padOffset_P = 0;
        protected float _padOffset_Q = 0;
        //container centered target offset
        protected float _targetOffset = 0;
        //include space and CellWidth
        protected float _deltaOffset = 0;
        //初始子元素的位置
        protected Vector3 _cellInitPos;
        protected Vector3 _beginDragPoint;
        protected Vector3 _initialGridPoint;

        protected ScrollRect _scrollRect;
        protected RectTransform _gridRectTrans;
        protected RectTransform _viewportRectTrans;

        protected GridLayoutGroup _grid;
        protected int _initPaddingT;
        protected int _initPaddingB;
        protected int _initPaddingL;
        protected int _initPaddingR;

        /// <summary>
        /// Rate fed to Lerp in UpdateContainer; higher values settle faster.
        /// </summary>
        public float MoveSpeed = 8f;

        /// <summary>
        /// 默认是1
        /// </summary>
        public int pageItemCount = 1;
        protected int _pageCount = 1;

        protected int _lastGridCellIndex = 1;
        protected int _curGridCellIndex = 1;

        /// <summary>
        /// Page-mode counterparts of the count and indices above: the number of pages and the
        /// current and last page, 1-based.
        /// </summary>
        protected int _totalGridCellCount2 = 0;
        protected int _lastGridCellIndex2 = 1;
        protected int _curGridCellIndex2 = 1;

        public delegate void NoArgDelegate(Transform itemTrans);
        public event NoArgDelegate OnDragEnd;

        private void Awake()
        {
            InitCompenents();
        }

        private void Update()
        {
            UpdateContainer();
        }

        private void InitCompenents()
        {
            _scrollRect = GetComponent<ScrollRect>();
            _gridRectTrans = _scrollRect.content;
            _viewportRectTrans = _scrollRect.viewport;
            _grid = _scrollRect.content.GetComponent<GridLayoutGroup>();
            _initPaddingT = _grid.padding.top;
            _initPaddingB = _grid.padding.bottom;
            _initPaddingL = _grid.padding.left;
            _initPaddingR = _grid.padding.right;

            _initialGridPoint = _gridRectTrans.anchoredPosition;
        }

        private void InitProperty()
        {
            _totalGridCellCount = 0;
            _lastGridCellIndex = 1;
            _curGridCellIndex = 1;

            // Padding is restored to the Awake values first, so page padding added by an earlier
            // Refresh does not build up.
            _grid.padding.top = _initPaddingT;
            _grid.padding.bottom = _initPaddingB;
            _grid.padding.left = _initPaddingL;
            _grid.padding.right = _initPaddingR;

            // After Refresh this starts from zero, because OnClose clears _initialGridPoint just
            // before InitProperty runs.
            _cellInitPos = _initialGridPoint;

            for (int i = 0; i < _gridRectTrans.childCount; i++)
            {
                if (_gridRectTrans.GetChild(i).gameObject.activeInHierarchy)
                {
                    _totalGridCellCount++;
                }
            }

            if (ScrollDirection == ScrollType.Horizontal)
            {
                _scrollRect.horizontal = true;
                _scrollRect.vertical = false;
                _cellSpace = _grid.spacing.x + _grid.cellSize.x;
                _padOffset_P = _grid.padding.left;
                _padOffset_Q = _grid.padding.right;

                // Example: cell width 200, spacing 20 and left padding 10 give a step of 220 and a
                // start x of -110; cell 3 then targets -110 - 220 * 2 = -550.
                if (PageType == PageTurnType.OneByOne)
                {
                    //init grid position
                    _cellInitPos.x = -_grid.cellSize.x * 0.5f - _padOffset_P;

                    //from one element pos to the other one element pos
                    _deltaOffset = _cellSpace;
                }
            }
            else
            {
                _scrollRect.horizontal = false;
                _scrollRect.vertical = true;
                _cellSpace = _grid.spacing.y + _grid.cellSize.y;
                _padOffset_P = _grid.padding.top;
                _padOffset_Q = _grid.padding.bottom;

                // The vertical start is negative, but GetTargetOffset subtracts it, so vertical
                // targets are positive: height 100, spacing 10 and top 5 give a start of -55 and a
                // step of 110, and cell 2 targets 110 + 55 = 165.
                if (PageType == PageTurnType.OneByOne)
                {
                    //init grid position
                    _cellInitPos.y = -_grid.cellSize.y * 0.5f - _padOffset_P;

                    //from one element pos to the other one element pos
                    _deltaOffset = _cellSpace;
                }
            }

            // In page mode the start keeps whatever _cellInitPos held, since only the one-by-one
            // branches set its axis.
            _gridRectTrans.anchoredPosition = _cellInitPos;
            // Reports the first cell or page through OnDragEnd at once.
            MoveGrid();

            if (PageType == PageTurnType.OnPage)
            {
                _lastGridCellIndex2 = 1;
                _curGridCellIndex2 = 1;

                // Example: 7 items at 3 per page give 2 full pages and remainder 1, so padding
                // grows by 2 cell spaces to fill a third page and the page count becomes 3. With
                // no more items than one page, there is one page and the step is not set here.
                _totalGridCellCount2 = 1;
                if (_totalGridCellCount > pageItemCount && pageItemCount > 0)
                {
                    _totalGridCellCount2 = _totalGridCellCount / pageItemCount;
                    int reminder = _totalGridCellCount % pageItemCount;
                    if (reminder > 0)
                    {
                        if (ScrollDirection == ScrollType.Horizontal)
                        {
                            // (int)_cellSpace truncates before the multiply, since padding is an
                            // int.
                            _grid.padding.right += (int)_cellSpace * (pageItemCount - reminder);
                        }
                        else
                        {
                            _grid.padding.bottom += (int)_cellSpace * (pageItemCount - reminder);
                        }

                        _totalGridCellCount2++;
                    }

                    // Example: 3 items per page with a cell space of 220 give a page step of 660.
                    _deltaOffset = pageItemCount * _cellSpace;
                }
            }
        }

        public void Refresh()
        {
            OnClose();
            InitProperty();
        }

        public void SetNext()
        {
            AddIndex();
            GetTargetOffset();
            _centering = true;
        }       

        public void SetIndex(int index)
        {
            bool isLegal = true;

            if (PageType == PageTurnType.OnPage)
            {
                // Page mode takes a 0-based item index and turns it into a 1-based page: item 4
                // with 3 per page gives ceil(5 / 3) = 2. One-by-one mode takes the index as a
                // 1-based cell number.
                index = Mathf.CeilToInt((float)(index + 1) / pageItemCount);
            }

            if (PageType == PageTurnType.OneByOne)
            {
                if (index < 1 || index > _totalGridCellCount)
                {
                    isLegal = false;
                }
            }
            else if (PageType == PageTurnType.OnPage)
            {
                if (index < 1 || index > _totalGridCellCount2)
                {
                    isLegal = false;
                }
            }

            if (!isLegal)
            {
                Debug.LogError("the given index illegal");
                return;
            }

            // Both indices are set so that either mode's target can be computed; an illegal index
            // only logs an error and leaves the position unchanged.
            _curGridCellIndex = index;
            _curGridCellIndex2 = index;
            GetTargetOffset();
            _centering = true;
            MoveGrid();
        }

        public void OnClose()
        {
            // Clears every offset, index and count and puts the content back at zero; until
            // InitProperty runs again, steps have zero length.
            _pageCount = 1;
            _cellSpace = 0;
            _padOffset_P = 0;
            _padOffset_Q = 0;
            _targetOffset = 0;
            _deltaOffset = 0;

            _cellInitPos = Vector3.zero;
            _beginDragPoint = Vector3.zero;
            _initialGridPoint = Vector3.zero;
            _gridRectTrans.anchoredPosition = Vector3.zero;

            _lastGridCellIndex = 1;
            _curGridCellIndex = 1;
            _totalGridCellCount = 0;
            _centering = false;
            _targetOffset = 0;

            _lastGridCellIndex2 = 1;
            _curGridCellIndex2 = 1;
            _totalGridCellCount2 = 0;
        }

        /// <summary>
        /// 如果结束拖动,则grid一直移向中心
        /// </summary>
        private void UpdateContainer()
        {
            if (_centering)
            {
                Vector3 pos = _gridRectTrans.anchoredPosition;
                if (ScrollDirection == ScrollType.Horizontal)
                {
                    // Lerp by MoveSpeed * deltaTime covers a fixed share of the remaining gap each
                    // frame (about 13% at 8 and 60 fps), so the motion slows as it nears the
                    // target; a factor of 1 or more snaps straight there.
                    pos.x = Mathf.Lerp(_gridRectTrans.anchoredPosition.x, _targetOffset, MoveSpeed * Time.deltaTime);

                    _gridRectTrans.anchoredPosition = pos;
                    // Centering stops within 0.01 units, and only then are the last indices
                    // brought up to date.
                    if (Mathf.Abs(_gridRectTrans.anchoredPosition.x - _targetOffset) < 0.01f)
                    {
                        _centering = false;
                        _lastGridCellIndex = _curGridCellIndex;
                        _lastGridCellIndex2 = _curGridCellIndex2;
                    }
                }
                else
                {
                    pos.y = Mathf.Lerp(_gridRectTrans.anchoredPosition.y, _targetOffset, MoveSpeed * Time.deltaTime);

                    _gridRectTrans.anchoredPosition = pos;
                    if (Mathf.Abs(_gridRectTrans.anchoredPosition.y - _targetOffset) < 0.01f)
                    {
                        _centering = false;
                        _lastGridCellIndex = _curGridCellIndex;
                        _lastGridCellIndex2 = _curGridCellIndex2;
                    }
                }
            }
        }

        public void OnBeginDrag(PointerEventData peData)
        {
            // Stopping the centering here lets the drag move the content without the easing
            // pulling it back.
            _beginDragPoint = peData.position;
            CenterIn();
        }

        public void OnEndDrag(PointerEventData peData)
        {
            CenterOut(peData.position);
        }

        private void CenterIn()
        {
            _centering = false;
        }

        private void CenterOut(Vector3 vPressPos)
        {
            bool isLegal = CaculateIndex(vPressPos);

            GetTargetOffset();

            if (isLegal)
            {
                _centering = true;
                MoveGrid();
            }
        }

        private void MoveGrid()
        {
            if (PageType == PageTurnType.OneByOne)
            {
                // The childCount check keeps GetChild in range; GetChild counts inactive children
                // too, while the cell count covers only active ones.
                if (OnDragEnd != null && _gridRectTrans.childCount >= _curGridCellIndex)
                {
                    OnDragEnd(_gridRectTrans.GetChild(_curGridCellIndex - 1));
                }             
            }
            else
            {
                // Reports the first content child of the current page.
                if (OnDragEnd != null && _gridRectTrans.childCount > (_curGridCellIndex2 - 1) * pageItemCount)
                {
                    OnDragEnd(_gridRectTrans.GetChild((_curGridCellIndex2 - 1) * pageItemCount));
                }
            }
        }

        /// <summary>
        /// Only the release point relative to the press matters, not the distance: releasing left
        /// of the press in horizontal mode, or at or above it in vertical mode, moves one step
        /// forward. isLegal is never cleared, so CenterOut always starts centering.
        /// </summary>
        private bool CaculateIndex(Vector3 vPressPos)
        {
            bool isLegal = true;

            if (ScrollDirection == ScrollType.Horizontal)
            {
                if (vPressPos.x < _beginDragPoint.x)
                {
                    AddIndex();
                }
                else
                {
                    SubIndex();
                }
            }
            else
            {
                if (vPressPos.y < _beginDragPoint.y)
                {
                    SubIndex();
                }
                else
                {
                    AddIndex();
                }
            }

            return isLegal;
        }

        private void AddIndex()
        {
            // Stays at the last cell or page when already there, so further drags past the end do
            // nothing.
            if (PageType == PageTurnType.OneByOne)
            {
                if (_curGridCellIndex < _totalGridCellCount)
                {
                    _curGridCellIndex++;
                }
                else
                {
                    _curGridCellIndex = _totalGridCellCount;
                }
            }
            else if (PageType == PageTurnType.OnPage)
            {
                if (_curGridCellIndex2 < _totalGridCellCount2)
                {
                    _curGridCellIndex2++;
                }
                else
                {
                    _curGridCellIndex2 = _totalGridCellCount2;
                }
            }
        }

        private void SubIndex()
        {
            // Likewise stays at 1 at the start.
            if (PageType == PageTurnType.OneByOne)
            {
                if (_curGridCellIndex > 1)
                {
                    _curGridCellIndex--;
                }
                else
                {
                    _curGridCellIndex = 1;
                }
            }
            else if (PageType == PageTurnType.OnPage)
            {
                if (_curGridCellIndex2 > 1)
                {
                    _curGridCellIndex2--;
                }
                else
                {
                    _curGridCellIndex2 = 1;
                }
            }
        }

        /// <summary>
        /// The target is the start position moved one step per index past the first: horizontal
        /// targets grow more negative to bring later cells left, and vertical targets grow larger.
        /// </summary>
        private void GetTargetOffset()
        {
            if (ScrollDirection == ScrollType.Horizontal)
            {
                if (PageType == PageTurnType.OneByOne)
                {
                    _targetOffset = _cellInitPos.x - _deltaOffset * (_curGridCellIndex - 1);
                }
                else
                {
                    _targetOffset = _cellInitPos.x - _deltaOffset * (_curGridCellIndex2 - 1);
                }
            }
            else
            {
                if (PageType == PageTurnType.OneByOne)
                {
                    _targetOffset = _deltaOffset * (_curGridCellIndex - 1) - _cellInitPos.y;
                }
                else
                {
                    _targetOffset = _deltaOffset * (_curGridCellIndex2 - 1) - _cellInitPos.y;
                }
            }
        }
    }
}
