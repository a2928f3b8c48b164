/*
 * Pairs one IDocument with a public integer Count; only the constructor sets fields here, so every
 * later change to Count comes from code that holds the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
  public class UsedDocumentRef
  {
    public IDocument Document;
    public int Count;

    public UsedDocumentRef(IDocument pDocument)
    {
      Document = pDocument;
      // The count starts at zero.
      Count = 0;
    }
  }
}
