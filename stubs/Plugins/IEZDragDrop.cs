// Stand-in for the sprite UI kit's IEZDragDrop: a control that can be dragged, carrying its data.
public interface IEZDragDrop
{
	object Data { get; set; }
}
