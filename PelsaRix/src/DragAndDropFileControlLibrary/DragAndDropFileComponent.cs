using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DragAndDropFileControlLibrary
{
  /// <summary>
  /// The paths of the files dropped on the hosting form.
  /// </summary>
  public class FileDroppedEventArgs : EventArgs
  {
    private string[] filenames;

    public FileDroppedEventArgs(string[] filenames)
    {
      this.filenames = filenames;
    }

    public string[] Filenames
    {
      get { return filenames; }
    }
  }

  public delegate void FileDroppedEventHandler(object sender, FileDroppedEventArgs e);

  /// <summary>
  /// Makes its hosting form accept files dropped from the shell and raises FileDropped with their paths.
  /// </summary>
  public class DragAndDropFileComponent : Component, ISupportInitialize
  {
    private Form hostingForm;
    private bool initializing;

    public event FileDroppedEventHandler FileDropped;

    public DragAndDropFileComponent(IContainer container)
    {
      if (container != null)
      {
        container.Add(this);
      }
    }

    public Form HostingForm
    {
      get { return hostingForm; }
      set
      {
        Detach();
        hostingForm = value;
        if (!initializing)
        {
          Attach();
        }
      }
    }

    public void BeginInit()
    {
      initializing = true;
    }

    public void EndInit()
    {
      initializing = false;
      Detach();
      Attach();
    }

    private void Attach()
    {
      if (hostingForm != null)
      {
        hostingForm.AllowDrop = true;
        hostingForm.DragEnter += OnDragEnter;
        hostingForm.DragDrop += OnDragDrop;
      }
    }

    private void Detach()
    {
      if (hostingForm != null)
      {
        hostingForm.DragEnter -= OnDragEnter;
        hostingForm.DragDrop -= OnDragDrop;
      }
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
      e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    private void OnDragDrop(object sender, DragEventArgs e)
    {
      string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (files != null && FileDropped != null)
      {
        FileDropped(this, new FileDroppedEventArgs(files));
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Detach();
        hostingForm = null;
      }
      base.Dispose(disposing);
    }
  }
}
